/*
 * Keeps the whole mutable state of a run as static fields of one class with no methods, so every
 * part of the program shares the same values through GameState. In a comma-separated declaration
 * an initialiser belongs only to the last name, so sibling arrays and lists left without one stay
 * null until something assigns them. Index-like fields that start at -1 sit outside any array's
 * range, while most counters start at 0. All initialisers, the star-field build included, run when
 * the runtime initialises the type.
 */
using Engine;

namespace Game
{
	class GameState
	{
		public static bool unlimitedMode, vibrate, atLeastOneCosmosExists, systemAvailable, bodyAvailable, bodyHasTerraformer, bodyHasEnergyFunnel, recalculating3dGeometry, activeTilesDirty, justGenerated, cancelFlood;
		/// <summary>
		/// perspective and storyPoint take their starting values from enum members cast to byte;
		/// every other byte on this line starts at 0.
		/// </summary>
		public static byte perspective = (byte) PerspectiveIndex.GAME_3D, storyPoint = (byte) StoryIndex.START, tileFrame, fluidFrameX, fluidFrameZ, introSlide, introFade, seekingPerspective, seekingRoom, energyFunnelFired, cutsceneIndex, cutsceneSlide, detail3dLevel, lastPerspective;
		public static byte[] addons = new byte[6];
		/// <summary>
		/// Only crew is allocated here, as 6 rows of 2 bytes; texture3dTiles, floor3dTiles and
		/// ceiling3dTiles stay null, so indexing them before they are assigned throws.
		/// </summary>
		public static byte[,] texture3dTiles, floor3dTiles, ceiling3dTiles, crew = new byte[6, 2];
		/// <summary>
		/// Sized from Collectible.SIZE, giving one byte for each index from 0 to SIZE minus 1;
		/// shipComponents below is sized from ShipComponent.SIZE in the same way.
		/// </summary>
		public static byte[] collectibles = new byte[(int) Collectible.SIZE];
		/// <summary>
		/// showInfoForTile and showInfoForCrew start at -1, outside any index range; the other
		/// shorts start at 0.
		/// </summary>
		public static short showInfoForTile = -1, showInfoForCrew = -1, cutsceneFrame, introFrame, pickedResource, pickedTileResult;
		/// <summary>
		/// Of these four, only inventory is allocated, with ProgramState.INVENTORY_SIZE rows of two
		/// shorts each; the three image and tile grids start null.
		/// </summary>
		public static short[,] wall3dTiles, bufferedIntroImage, fadeImage, inventory = new short[ProgramState.INVENTORY_SIZE, 2];
		public static int checkForSuperStructureX = -1, checkForSuperStructureZ = -1, inSystem = -1, inEntity = -1, bankTransactionSize = 1, gasGiantAngle;
		/// <summary>
		/// zoom starts at 1, as do targetZoom, seekingZoom and lastZoom, with zoomReal at 1f, so
		/// the zoom fields agree before the first change.
		/// </summary>
		public static int jobIndex = -1, hoveringSystemIndex = -1, zoom = 1, energyFunnelFiredPosX, energyFunnelFiredPosY, energyFunnelDrawToX, tileCount3d, entityCount3d, firstUnusedActiveTile, lastActiveTile, floodFillResets;
		public static int highlightedCosmos, activeTileTick, orbitAngle, lastFilledX, lastFilledZ, pickedFromX, pickedFromZ, pickedFromX2, pickedFromZ2, pickedFromX3, pickedFromZ3, cancelFloodOnX, cancelFloodOnZ;
		public static int alphaShardIndex, shootingStarX, shootingStarY, runningProcessShipIndex;
		public static bool[] shipComponents = new bool[(int) ShipComponent.SIZE];
		/// <summary>
		/// None of these three grids is allocated here, so each is null until assigned.
		/// </summary>
		public static bool[,] fogMap3d, floodFillMap, databaseFadeImage;
		public static long transmissionStaticUpdate, lastCountdownTime, lastFutonJoke, lastBridgeMessageTime = -1;
		public static float centreScale = 1f;
		public static float wormAngle, wormholeAngle, pulsarAngle, windowScale, lerpedGalaxyAngle;
		public static string cosmosName, cosmosReadout, desiredCosmosName;
		public static System menuSystem;
		public static Entity menuPlanet;
		public static Map3D spaceStationMap;
		public static Entity3D[] entities3d;
		public static ActiveTile[] activeTiles;
		public static CosmosInfo[] cosmosInfos;
		/// <summary>
		/// Allocated with ProgramState.MAX_GRAVITY_PARTICLES entries at type initialisation, so its
		/// length stays fixed unless the field itself is replaced; shipParticles follows the same
		/// pattern.
		/// </summary>
		public static GravityParticle[] gravityParticles = new GravityParticle[ProgramState.MAX_GRAVITY_PARTICLES];
		public static bool playerDataObfuscated, convertFuelToPetroop, doggos, hasFoundSanctuary;
		public static byte player3dDirection, buildChoice, room = (byte) RoomIndex.BRIDGE, lastRoom = (byte) RoomIndex.BRIDGE, databasePage, captainsLogLine, menuChoice, cargoChoice, componentChoice, shipDirection, lookingAtCollectible, lastLeftBridgeChatIndex, lastRightBridgeChatIndex, bridgeInterface;
		public static byte[] crewFrames = new byte[ProgramState.CREW_SIZE];
		public static short mineTick, cosmosTick, seekingWaypoint = -1, moveToWaypoint = -1, engineColour;
		/// <summary>
		/// Several fields here start at -1 (wormholeTargetSystem, both energyFunnelAim fields,
		/// pickedUpCargo, the four placeSign fields and trackCargo), and the zoom fields start at
		/// 1; the rest start at 0.
		/// </summary>
		public static int cosmosPosX, cosmosPosZ, systemPosX, systemPosZ, bodyPosX, bodyPosZ, lastShipParticle, lastGravityParticle, systemCount, chits, bankChits, visitedSystems, rockBlasterHighScore, lastSystem, lastEntity, lintorianSystem, viewingTransmission, beeboopSystem, wormholeTargetSystem = -1, grogSystem, energyFunnelAimSystem = -1, energyFunnelAimEntity = -1, petroop, maxPetroop, fine, fuelConversionTicks, player3dX, player3dZ, player3dLookingAtX, player3dLookingAtZ, pickedUpCargo = -1, targetZoom = 1, seekingZoom = 1, placeSignInSystem = -1, placeSignOnEntity = -1, placeSignAtX = -1, placeSignAtZ = -1, signCount, shipCount, trackCargo = -1, selectedShip, selectedOrder, lastZoom = 1;
		public static float galaxyAngle;
		public static long cosmosClock;
		public static string headline;
		public static string[] captainsLog = new string[ProgramState.MAX_CAPTAINS_LOG_LINES];
		/// <summary>
		/// No initialiser, so transmissions is null until assigned, unlike bounties below, which
		/// starts as an empty list; transientSystemShips and transientBountyShips also start null.
		/// </summary>
		public static global::System.Collections.Generic.List<Transmission> transmissions;
		public static System[] systems;
		public static global::System.Collections.Generic.List<int> bounties = new global::System.Collections.Generic.List<int>();
		public static Sign[] signs;
		public static Ship[] ships;
		public static string[] leftBridgeChat = new string[ProgramState.BRIDGE_CHAT_ARRAY_SIZE];
		public static string[] rightBridgeChat = new string[ProgramState.BRIDGE_CHAT_ARRAY_SIZE];
		public static double camera3dX = 0, camera3dY = 0, camera3dZ = 0, camera3dAngleX = 0, camera3dAngleY = 0;
		public static float zoomReal = 1f;
		public static short bridgeDrawOffsetX, bridgeDrawOffsetY;
		public static byte transientGroundTile, transientReflectionTile, transientAirTile, transientAirStatus;
		public static short transientResourceCount;
		public static int transientPlayerTileX, transientPlayerTileZ, transientReflectionX, transientReflectionZ;
		public static double transientCameraAngleY;
		public static global::System.Collections.Generic.List<Ship> transientSystemShips, transientBountyShips;
		public static bool parkingOrbit, buildMenuOpen, captainsLogOpen, transmissionsOpen, conversationCanBeRecruited, flashTransmission, panningCosmos, suppliedMineFlag, suppliedRefineryFlag, flipSide, dampeners, destructionSystemOn, shields, drawRamLines, drawEvasion, energyFunnelZoomedIn, placingSign, searchingForSystem, searchingForShip;
		public static byte encounterCountdown, userInterface, destructionCode, destructionCountdown, selectedCrewMember, conversationRecruitSpecies, conversationRecruitPosition;
		public static ShipParticle [] shipParticles = new ShipParticle[ProgramState.MAX_SHIP_PARTICLES];
		public static int targetEntity, lastSystemPosX, lastSystemPosY, lastBodyPosX, lastBodyPosY, evasionAngle, systemCamPosX, systemCamPosZ, bodyCamPosX, bodyCamPosZ, cosmosPanOffsetX, cosmosPanOffsetZ;
		public static string twiddledShips = "";
		public static float systemRealX, systemRealZ, systemVelocityX, systemVelocityZ;
		public static double fov, fovOverlap, doubleFov, animatedFlatSampleU, animatedFlatSampleV;
		/// <summary>
		/// Built once by InitialisationUtil.GenerateStarField, twice the screen width wide, from
		/// whatever ProgramState.screenWidth and screenHeight hold at that moment; the class has no
		/// static constructor, so the runtime may run this before the first field access, and later
		/// changes to screen size do not rebuild it.
		/// </summary>
		public static byte[,] stars = InitialisationUtil.GenerateStarField(ProgramState.screenWidth * 2, ProgramState.screenHeight, 0);
		public static Transmission conversation;
		public static ShopItem[] currentMenu;

		/// <summary>
		/// Another version's names for the pixel colours that the intro's fades paint.
		/// </summary>
		public static class Tile
		{
			public const short Black = 0;
			public const short White = 15;
		}
	}
}
