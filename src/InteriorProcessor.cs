/*
 * Runs the player's walk through a ship or station interior on a tile grid, and sends each frame
 * to the processor for the room the player is in. Process calls ProcessMovement and ProcessTimers
 * each frame, except in room 11. Keys, menu actions or a sought waypoint move the player one tile
 * at a time in GameState, and timers then ease the camera toward that tile and facing. When the
 * camera settles, DetectWaypoint checks whether the player stands on a waypoint and changes
 * GameState.room to enter that room. Route state is shared through GameState.seekingWaypoint
 * (final goal) and GameState.moveToWaypoint (next hop), where -1 means none.
 */
using Game.MazeBase;
using Game.RockBlaster;
using Game.Spacejack;

namespace Game
{
	/// <summary>
	/// Owns one sub-processor per room or minigame and the per-instance timing and "last seen"
	/// values that detect when movement or turning has stopped.
	/// </summary>
	class InteriorProcessor
	{

		////////////
		// FIELDS //
		////////////

		private bool playerMoving;
		/// <summary>
		/// True while the camera is still stepping toward the player's tile; set by
		/// ProcessMovementTimer and read by ProcessPathFinding so a hop is not treated as done
		/// before the camera arrives.
		/// </summary>
		private bool cameraMoving;

		/// <summary>
		/// Facing from the previous controls pass; a difference means a turn happened this frame,
		/// which triggers DetectAirlock.
		/// </summary>
		private byte lastPlayerDirection;
		/// <summary>
		/// Tile position recorded before a step, compared afterwards to tell whether
		/// AttemptToMoveInDirection actually moved the player.
		/// </summary>
		private int lastPlayerX;
		private int lastPlayerZ;

		/// <summary>
		/// Camera position at the last detected stop; a stop at a new position is what triggers
		/// waypoint and tile detection.
		/// </summary>
		private int lastCamera3dX;
		private int lastCamera3dZ;
		/// <summary>
		/// Camera yaw at the last detected stop, truncated to int, used the same way as
		/// lastCamera3dX for turning.
		/// </summary>
		private int lastCameraAngleY;

		/// <summary>
		/// Millisecond timestamps of the last camera move tick (50 ms period) and turn tick (2 ms
		/// period).
		/// </summary>
		private long lastMoveTime;
		private long lastTurnTime;

		private Beeper beeper;
		private Input input;

		private BridgeProcessor bridgeProcessor;
		private CargoBayProcessor cargoBayProcessor;
		private EngineeringProcessor engineeringProcessor;
		private ReadyroomProcessor readyroomProcessor;
		private QuartersProcessor quartersProcessor;

		private ShopProcessor shopProcessor;
		private DatabaseProcessor databaseProcessor;
		private BarProcessor barProcessor;
		private BankProcessor bankProcessor;
		private AdministrationProcessor administrationProcessor;

		private RockBlasterProcessor rockBlasterProcessor;
		private MazeBaseProcessor mazeBaseProcessor;
		private SpacejackProcessor spacejackProcessor;


		////////////////
		// CONSTRUCTOR //
		////////////////

		public InteriorProcessor(Input input, Beeper beeper)
		{
			// Every sub-processor gets the same input and beeper instances.
			this.input = input;
			this.beeper = beeper;

			bridgeProcessor = new BridgeProcessor(input, beeper);
			cargoBayProcessor = new CargoBayProcessor(input, beeper);
			engineeringProcessor = new EngineeringProcessor(input, beeper);
			readyroomProcessor = new ReadyroomProcessor(input, beeper);
			quartersProcessor = new QuartersProcessor(input, beeper);

			shopProcessor = new ShopProcessor(input, beeper);
			databaseProcessor = new DatabaseProcessor(input, beeper);
			barProcessor = new BarProcessor(input, beeper);
			bankProcessor = new BankProcessor(input, beeper);
			administrationProcessor = new AdministrationProcessor(input, beeper);

			rockBlasterProcessor = new RockBlasterProcessor(input, beeper);
			mazeBaseProcessor = new MazeBaseProcessor(input, beeper);
			spacejackProcessor = new SpacejackProcessor(input, beeper);
		}


		////////////
		// METHODS //
		////////////

		public void Process()
		{
			// One timestamp per frame so both timers compare against the same instant.
			long currentTime = ProgramUtil.GetMillis();

			System system = GameUtil.GetCurrentSystem();
			Entity entity = GameUtil.GetCurrentEntity(system);

			// Room 11 is handled by mazeBaseProcessor on its own, so interior walking and camera
			// easing are paused there.
			if (GameState.room != 11)
			{
				ProcessMovement(entity);
				ProcessTimers(currentTime);
			}

			// Reset Sdars once on any room change so the next room starts from a fresh action
			// state.
			if (GameState.room != GameState.lastRoom)
			{
				Sdars.Reset();
				GameState.lastRoom = GameState.room;
			}

			// Rooms 2, 5 and any unlisted value fall through to default, which shows the station
			// or ship walking menu depending on whether the current entity can be docked.
			switch (GameState.room)
			{
				case 0: databaseProcessor.Process(system, entity); break;
				case 1: barProcessor.Process(system, entity); break;
				case 3: shopProcessor.Process(entity); break; // parts shop
				case 4: shopProcessor.Process(entity); break; // addon shop
				case 2: // addon launch pad
				case 5:
				default:
					if (GameUtil.CanDock(entity)) HandleSpaceStationInterior(); else HandleShipInterior(); break;
				case 6: shopProcessor.Process(entity); break; // scrapyard
				// In the minigame rooms 7 and 9, L returns to room 1, the bar, with the menu
				// choice reset.
				case 7:
					rockBlasterProcessor.Process();
					if (input.lKey)
					{
						GameState.menuChoice = 0;
						GameState.room = 1;
					}
					break;
				case 8: shopProcessor.Process(entity); break; // blackmarket
				case 9:
					spacejackProcessor.Process();
					if (input.lKey)
					{
						GameState.menuChoice = 0;
						GameState.room = 1;
					}
					break;
				case 10: bankProcessor.Process(); break;
				// Leaving room 11 rebuilds the 3D station interior before returning to the bar and
				// placing the player at waypoint 28, the waypoint DetectWaypoint maps to the bar.
				case 11:
					mazeBaseProcessor.Process();
					if (input.lKey)
					{
						InteriorUtil.SetUp3DInterior();
						InteriorUtil.InitialiseStation();
						GameState.menuChoice = 0;
						GameState.room = 1;
						InteriorUtil.Set3DToWaypoint(28);
					}
					break;
				case 12: administrationProcessor.Process(); break;
				case 13: bridgeProcessor.Process(); break;
				case 14: cargoBayProcessor.Process(); break;
				case 15: engineeringProcessor.Process(); break;
				case 16: quartersProcessor.Process(); break;
				case 17: readyroomProcessor.Process(); break;
			}
		}

		/// <summary>
		/// Offers the station menu and turns a chosen action into a waypoint to walk to; nothing
		/// runs while typing or while keys are locked.
		/// </summary>
		private void HandleSpaceStationInterior()
		{
			if (!ProgramState.typing && !ProgramState.keyLock)
			{
				System system = GameUtil.GetCurrentSystem();
				Entity entity = GameUtil.GetCurrentEntity(system);
				bool isPiratePort = GameUtil.IsEntityPiratePort(system, entity);

				// Only one of the two shops is offered, chosen by the parity of
				// GameState.inEntity; DetectWaypoint uses the same parity at waypoint 26, so the
				// shop offered matches the shop entered.
				Sdars.availableActions[74] = GameState.inEntity % 2 == 0; // addon shop
				Sdars.availableActions[73] = GameState.inEntity % 2 == 1; // parts shop
				// Exit is offered only while the destruction system is off.
				Sdars.availableActions[17] = !GameState.destructionSystemOn; // exit
				Sdars.availableActions[78] = isPiratePort; // blackmarket
				Sdars.availableActions[77] = !isPiratePort; // administration

				switch (Sdars.GetAction(Sdars.INTERIOR_STATION_MENU))
				{
					case 31: SeekWaypoint(0); break; // bridge
					case 34: SeekWaypoint(4); break; // readyroom
					case 32: SeekWaypoint(10); break; // cargo bay
					case 33: SeekWaypoint(19); break; // engineering
					case 35: SeekWaypoint(15); break; // quarters
					// Two waypoints lead to the database; the one chosen depends on whether the
					// player is at X below 32 or not.
					case 36: if (GameState.player3dX < 32) SeekWaypoint(13); else SeekWaypoint(40); break; // database
					case 72: SeekWaypoint(28); break; // bar
					case 73:
					case 74: SeekWaypoint(26); break; // shop
					case 75: SeekWaypoint(35); break; // scrapyard
					case 76: SeekWaypoint(33); break; // bank
					case 77: SeekWaypoint(39); break; // administration
					case 78: SeekWaypoint(37); break; // blackmarket
					case 17: NavigateToExit(entity, isPiratePort); break; // leave
				}

				// J always seeks waypoint 8; L with the destruction system on only shows a
				// message.
				if (input.jKey) SeekWaypoint(8);
				else if (input.lKey && GameState.destructionSystemOn) ProgramUtil.SetMessage(ProgramState.language.GetText("cannotLeaveDestructOn"));
			}
		}

		/// <summary>
		/// Ship version of the walking menu: no shop or station entries, and leaving skips
		/// NavigateToExit and calls Leave at once.
		/// </summary>
		private void HandleShipInterior()
		{
			if (!ProgramState.typing && !ProgramState.keyLock)
			{
				Sdars.availableActions[17] = !GameState.destructionSystemOn; // exit

				switch (Sdars.GetAction(Sdars.INTERIOR_SHIP_MENU))
				{
					case 31: SeekWaypoint(0); break; // bridge
					case 34: SeekWaypoint(4); break; // readyroom
					case 32: SeekWaypoint(10); break; // cargo bay
					case 33: SeekWaypoint(19); break; // engineering
					case 35: SeekWaypoint(15); break; // quarters
					case 36: SeekWaypoint(13); break; // database
					case 17: Leave(); break;
				}

				if (input.jKey) SeekWaypoint(8);
				else if (input.lKey && GameState.destructionSystemOn) ProgramUtil.SetMessage(ProgramState.language.GetText("cannotLeaveDestructOn"));
			}
		}

		/// <summary>
		/// Choosing a waypoint starts walking there; choosing the same waypoint again while still
		/// seeking jumps straight to it and runs DetectWaypoint. Seek state is cleared first, so
		/// DetectWaypoint then checks every waypoint.
		/// </summary>
		private void SeekWaypoint(short waypointIndex)
		{
			if (GameState.seekingWaypoint == waypointIndex)
			{
				GameState.moveToWaypoint = GameState.seekingWaypoint = -1;

				InteriorUtil.Set3DToWaypoint(waypointIndex);

				DetectWaypoint();
			}
			else
			{
				GameState.seekingWaypoint = waypointIndex;
			}
		}

		/// <summary>
		/// Runs each interior frame before the timers; new steps and path-finding happen only once
		/// the camera has caught up with the player's tile.
		/// </summary>
		private void ProcessMovement(Entity entity)
		{
			// Any key clears the looked-at tile, which DetectTile sets again when the camera next
			// settles.
			if (input.GetAnyKey()) GameState.player3dLookingAtX = GameState.player3dLookingAtZ = -1;

			if (!ProgramState.typing)
			{
				// Manual movement keys cancel any automatic walk; the turn keys cancel it in
				// ProcessMovementControls.
				if (input.upKey || input.wKey || input.downKey || input.sKey || input.aKey || input.dKey)
				{
					GameState.moveToWaypoint = GameState.seekingWaypoint = -1;
				}
			}

			// Camera units are 8 per tile, so a player at tile (3,4) has caught up when the camera
			// is near (24,32).
			if (ProgramUtil.IsSimilar(GameState.camera3dX, 8 * GameState.player3dX) && ProgramUtil.IsSimilar(GameState.camera3dZ, 8 * GameState.player3dZ))
			{
				playerMoving = false;

				// Manual controls apply only in room 5 and only after the camera yaw has reached
				// the player's facing, so each turn or step finishes before the next one starts.
				if (GameState.room == 5 && GameState.camera3dAngleY == ProgramUtil.WrapValue(GameState.player3dDirection * 45))
				{
					ProcessMovementControls(entity);
				}

				ProcessPathFinding();
			}
		}

		/// <summary>
		/// Maps keys to steps and turns. Facing is 0 to 7 in 45 degree steps, so back is facing
		/// plus 4, left plus 6 and right plus 2, each wrapped; facing 1 going left gives 1 + 6 = 7.
		/// </summary>
		private void ProcessMovementControls(Entity entity)
		{
			if (!ProgramState.typing)
			{
				if (!playerMoving)
				{
					// Record the start tile before trying a step so AttemptToMoveInDirection can
					// tell whether the step succeeded.
					if (lastPlayerX != GameState.player3dX || lastPlayerZ != GameState.player3dZ)
					{
						lastPlayerX = GameState.player3dX;
						lastPlayerZ = GameState.player3dZ;
					}

					if (input.upKey || input.wKey) AttemptToMoveInDirection(entity, GameState.player3dDirection);
					else if (input.downKey || input.sKey) AttemptToMoveInDirection(entity, ProgramUtil.WrapDirection(GameState.player3dDirection + 4));
					else if (input.aKey) AttemptToMoveInDirection(entity, ProgramUtil.WrapDirection(GameState.player3dDirection + 6));
					else if (input.dKey) AttemptToMoveInDirection(entity, ProgramUtil.WrapDirection(GameState.player3dDirection + 2));
				}

				// Turn keys step the facing around 0 to 7, with 0 going to 7 and 7 to 0; they turn
				// the player even while a step is in progress.
				if (input.leftKey)
				{
					GameState.moveToWaypoint = GameState.seekingWaypoint = -1;

					if (GameState.player3dDirection > 0) GameState.player3dDirection--;
					else GameState.player3dDirection = 7;
				}

				if (input.rightKey)
				{
					GameState.moveToWaypoint = GameState.seekingWaypoint = -1;

					if (GameState.player3dDirection < 7) GameState.player3dDirection++;
					else GameState.player3dDirection = 0;
				}

				if (lastPlayerDirection != GameState.player3dDirection)
				{
					DetectAirlock(entity);
				}

				lastPlayerDirection = GameState.player3dDirection;
			}
		}

		/// <summary>
		/// Moves the player one tile in the given facing if the map allows it: facing 0 is +Z, 2 is
		/// +X, 4 is -Z and 6 is -X. playerMoving is set even when the step is blocked, so a blocked
		/// key still uses up this controls pass.
		/// </summary>
		private void AttemptToMoveInDirection(Entity entity, byte direction)
		{
			playerMoving = true;

			GameState.moveToWaypoint = GameState.seekingWaypoint = -1;

			switch (direction)
			{
				case 0:
					if (InteriorUtil.TileIsPassable(GameState.player3dX, GameState.player3dZ + 1))
				{
					GameState.player3dZ++;
				}
					break;
				// A diagonal step needs its target tile to be passable, and each of the two side
				// tiles it passes must be passable or a diagonal tile, so the player cannot cut a
				// solid corner.
				case 1:
					if (InteriorUtil.TileIsPassable(GameState.player3dX, GameState.player3dZ + 1) || InteriorUtil.TileIsDiagonal(GameState.player3dX, GameState.player3dZ + 1))
					{
						if (InteriorUtil.TileIsPassable(GameState.player3dX + 1, GameState.player3dZ) || InteriorUtil.TileIsDiagonal(GameState.player3dX + 1, GameState.player3dZ))
						{
							if (InteriorUtil.TileIsPassable(GameState.player3dX + 1, GameState.player3dZ + 1))
							{
								GameState.player3dX++;
								GameState.player3dZ++;
							}
						}
					}
					break;
				case 2:
					if (InteriorUtil.TileIsPassable(GameState.player3dX + 1, GameState.player3dZ))
					{
						GameState.player3dX++;
					}
					break;
				case 3:
					if (InteriorUtil.TileIsPassable(GameState.player3dX, GameState.player3dZ - 1) || InteriorUtil.TileIsDiagonal(GameState.player3dX, GameState.player3dZ - 1))
					{
						if (InteriorUtil.TileIsPassable(GameState.player3dX + 1, GameState.player3dZ) || InteriorUtil.TileIsDiagonal(GameState.player3dX + 1, GameState.player3dZ))
						{
							if (InteriorUtil.TileIsPassable(GameState.player3dX + 1, GameState.player3dZ - 1))
							{
								GameState.player3dX++;
								GameState.player3dZ--;
							}
						}
					}
					break;
				case 4:
					if (InteriorUtil.TileIsPassable(GameState.player3dX, GameState.player3dZ - 1))
					{
						GameState.player3dZ--;
					}
					break;
				case 5:
					if (InteriorUtil.TileIsPassable(GameState.player3dX, GameState.player3dZ - 1) || InteriorUtil.TileIsDiagonal(GameState.player3dX, GameState.player3dZ - 1))
					{
						if (InteriorUtil.TileIsPassable(GameState.player3dX - 1, GameState.player3dZ) || InteriorUtil.TileIsDiagonal(GameState.player3dX - 1, GameState.player3dZ))
						{
							if (InteriorUtil.TileIsPassable(GameState.player3dX - 1, GameState.player3dZ - 1))
							{
								GameState.player3dX--;
								GameState.player3dZ--;
							}
						}
					}
					break;
				case 6:
					if (InteriorUtil.TileIsPassable(GameState.player3dX - 1, GameState.player3dZ))
					{
						GameState.player3dX--;
					}
					break;
				case 7:
					if (InteriorUtil.TileIsPassable(GameState.player3dX, GameState.player3dZ + 1) || InteriorUtil.TileIsDiagonal(GameState.player3dX, GameState.player3dZ + 1))
					{
						if (InteriorUtil.TileIsPassable(GameState.player3dX - 1, GameState.player3dZ) || InteriorUtil.TileIsDiagonal(GameState.player3dX - 1, GameState.player3dZ))
						{
							if (InteriorUtil.TileIsPassable(GameState.player3dX - 1, GameState.player3dZ + 1))
							{
								GameState.player3dX--;
								GameState.player3dZ++;
							}
						}
					}
					break;
			}

			// Airlock and special-tile checks run only when the position really changed.
			if (lastPlayerX != GameState.player3dX || lastPlayerZ != GameState.player3dZ)
			{
				DetectAirlock(entity);
				DetectMagic();
			}
		}

		/// <summary>
		/// Finds the waypoint at the player's X, Z and facing and enters its room. With no seek
		/// active every waypoint is checked; during a seek only the sought one can match.
		/// </summary>
		private void DetectWaypoint()
		{
			System system = GameUtil.GetCurrentSystem();
			Entity entity = GameUtil.GetCurrentEntity(system);
			bool isPiratePort = GameUtil.IsEntityPiratePort(system, entity);

			for (short i = 0; i < InteriorMap.INTERIOR_WAYPOINTS.GetLength(0); i++)
			{
				if (GameState.seekingWaypoint == -1 || i == GameState.seekingWaypoint)
				{
					if (InteriorMap.INTERIOR_WAYPOINTS[i, 0] == GameState.player3dX && InteriorMap.INTERIOR_WAYPOINTS[i, 1] == GameState.player3dZ && InteriorMap.INTERIOR_WAYPOINTS[i, 2] == GameState.player3dDirection)
					{
						// Each room is entered only if the player is not already in it, so a
						// repeated detection does not beep again or reset the room.
						switch (i)
						{
							// The bridge is reset on every entry.
							case 0:
								if (GameState.room != 13)
								{
									beeper.BeepAcknowledge();

									GameUtil.ResetBridge();

									GameState.room = 13;
								}

								break;
							case 4:
								if (GameState.room != 17)
								{
									beeper.BeepAcknowledge();

									GameState.room = 17;
								}

								break;
							case 10:
								if (GameState.room != 14)
								{
									beeper.BeepAcknowledge();

									GameState.room = 14;
								}

								break;
							case 13:
							case 40:
								EnterDatabase();
								break;
							case 15:
								if (GameState.room != 16)
								{
									beeper.BeepAcknowledge();

									GameUtil.UpdateCrewFrames();

									GameState.room = 16;
								}

								break;
							case 19:
								if (GameState.room != 15)
								{
									beeper.BeepAcknowledge();

									GameState.room = 15;
								}

								break;
							// The parity rule matches the menu in HandleSpaceStationInterior: even
							// inEntity is the addon shop, odd the parts shop.
							case 26:
								if (GameState.inEntity % 2 == 0) EnterAddonsShop();
								else if (GameState.inEntity % 2 == 1) EnterPartsShop();
								break;
							case 28:
								EnterBar();
								break;
							case 33:
								EnterBank();
								break;
							case 35:
								EnterScrapyard();
								break;
							case 37:
								EnterPirateShop();
								break;
							// Administration is entered only at ports that are not pirate ports,
							// where the menu offers the black market instead.
							case 39:
								if (!isPiratePort) EnterAdministration();
								break;
						}
					}
				}
			}
		}

		/// <summary>
		/// Sets the looked-at tile to the neighbour in the player's facing, with the same offsets
		/// as AttemptToMoveInDirection; facing 3 at (10,10) gives (11,9).
		/// </summary>
		private void DetectTile()
		{
			switch (GameState.player3dDirection)
			{
				case 0:
				default: GameState.player3dLookingAtX = GameState.player3dX; GameState.player3dLookingAtZ = GameState.player3dZ + 1; break;
				case 1: GameState.player3dLookingAtX = GameState.player3dX + 1; GameState.player3dLookingAtZ = GameState.player3dZ + 1; break;
				case 2: GameState.player3dLookingAtX = GameState.player3dX + 1; GameState.player3dLookingAtZ = GameState.player3dZ; break;
				case 3: GameState.player3dLookingAtX = GameState.player3dX + 1; GameState.player3dLookingAtZ = GameState.player3dZ - 1; break;
				case 4: GameState.player3dLookingAtX = GameState.player3dX; GameState.player3dLookingAtZ = GameState.player3dZ - 1; break;
				case 5: GameState.player3dLookingAtX = GameState.player3dX - 1; GameState.player3dLookingAtZ = GameState.player3dZ - 1; break;
				case 6: GameState.player3dLookingAtX = GameState.player3dX - 1; GameState.player3dLookingAtZ = GameState.player3dZ; break;
				case 7: GameState.player3dLookingAtX = GameState.player3dX - 1; GameState.player3dLookingAtZ = GameState.player3dZ + 1; break;
			}
		}

		/// <summary>
		/// Shows the airlock message when the player stands at tile (28,32) facing +X and the
		/// current entity cannot be docked.
		/// </summary>
		private void DetectAirlock(Entity entity)
		{
			if (GameState.player3dX == 28 && GameState.player3dZ == 32 && GameState.player3dDirection == 2 && !GameUtil.CanDock(entity))
			{
				beeper.BeepMessage();
				ProgramUtil.SetMessage(ProgramState.language.GetText("airlockDoor"));
			}
		}

		/// <summary>
		/// Two fixed tiles show a message when stepped on; the first also changes the map tile at
		/// (37,19) in the station map.
		/// </summary>
		private void DetectMagic()
		{
			if (GameState.player3dX == 36 && GameState.player3dZ == 19)
			{
				beeper.BeepMessage();

				ProgramUtil.SetMessage(ObfuscationUtil.Deobfuscate("\u0647\u0637\u003D\u0384\u00AF\u005E\u0BBA١\u0B4D\u0493\u007D\u04AB\u0437\u0830\u00B5\u0598\u0492\u07B9\u0386\u05A8"));
				InteriorUtil.ChangeTile(GameState.spaceStationMap, 37, 19, 4, 6);
			}

			if (GameState.player3dX == 36 && GameState.player3dZ == 20)
			{
				beeper.BeepMessage();

				ProgramUtil.SetMessage(ObfuscationUtil.Deobfuscate("\u0647\u0633\u002D\u0384\u009F\u005E\u0BA0ࡤ\u078D\u0500\u08F1\u07F1\u09F7\u0A2F\u067Dॹঋ๳"));
			}
		}

		/// <summary>
		/// Moves one tile per call along the waypoint graph toward seekingWaypoint; ProcessMovement
		/// calls it only once the camera has caught up with the player.
		/// </summary>
		private void ProcessPathFinding()
		{
			if (GameState.seekingWaypoint > -1)
			{
				// With no next hop, pick the nearest waypoint by squared distance; ties keep the
				// lower index because the test is strict.
				if (GameState.moveToWaypoint == -1)
				{
					int minDistance = int.MaxValue;
					short minIndex = -1;

					for (short i = 0; i < InteriorMap.INTERIOR_WAYPOINTS.GetLength(0); i++)
					{
						int dx = GameState.player3dX - InteriorMap.INTERIOR_WAYPOINTS[i, 0];
						int dz = GameState.player3dZ - InteriorMap.INTERIOR_WAYPOINTS[i, 1];
						int distance = dx * dx + dz * dz;

						if (distance < minDistance)
						{
							minDistance = distance;
							minIndex = i;
						}
					}

					// On a waypoint, the next hop comes from the route table indexed by current
					// waypoint and goal; off the graph, the player first walks to the nearest
					// waypoint.
					if (minDistance == 0)
					{
						GameState.moveToWaypoint = InteriorMap.INTERIOR_NAV_ROUTES[minIndex, GameState.seekingWaypoint];
					}
					else
					{
						GameState.moveToWaypoint = minIndex;
					}
				}
				else
				{
					int moveToX = InteriorMap.INTERIOR_WAYPOINTS[GameState.moveToWaypoint, 0];
					int moveToZ = InteriorMap.INTERIOR_WAYPOINTS[GameState.moveToWaypoint, 1];

					// Facing is set from the sign of each axis difference; a hop at (12,7) from
					// (10,5) gives facing 1, and one tile per call moves the player to (11,6) and
					// then (12,7).
					if (moveToX == GameState.player3dX)
					{
						if (moveToZ < GameState.player3dZ) GameState.player3dDirection = 4;
						if (moveToZ > GameState.player3dZ) GameState.player3dDirection = 0;
					}

					if (moveToX < GameState.player3dX)
					{
						if (moveToZ == GameState.player3dZ) GameState.player3dDirection = 6;
						if (moveToZ < GameState.player3dZ) GameState.player3dDirection = 5;
						if (moveToZ > GameState.player3dZ) GameState.player3dDirection = 7;
					}

					if (moveToX > GameState.player3dX)
					{
						if (moveToZ == GameState.player3dZ) GameState.player3dDirection = 2;
						if (moveToZ < GameState.player3dZ) GameState.player3dDirection = 3;
						if (moveToZ > GameState.player3dZ) GameState.player3dDirection = 1;
					}

					if (moveToX < GameState.player3dX) GameState.player3dX--;
					if (moveToX > GameState.player3dX) GameState.player3dX++;
					if (moveToZ < GameState.player3dZ) GameState.player3dZ--;
					if (moveToZ > GameState.player3dZ) GameState.player3dZ++;

					// The hop is finished only when the camera has stopped too; the next call then
					// finds the player at distance 0 and looks up the following hop.
					if (!cameraMoving && GameState.player3dX == moveToX && GameState.player3dZ == moveToZ)
					{
						GameState.moveToWaypoint = -1;
					}

					// On reaching the goal, detection runs while the seek is still set, then the
					// player is turned to the waypoint's stored facing and the seek is cleared.
					// When the camera settles, the timers run DetectWaypoint again with no seek
					// filter.
					if (GameState.player3dX == InteriorMap.INTERIOR_WAYPOINTS[GameState.seekingWaypoint, 0] && GameState.player3dZ == InteriorMap.INTERIOR_WAYPOINTS[GameState.seekingWaypoint, 1])
					{
						DetectWaypoint();

						GameState.player3dDirection = InteriorMap.INTERIOR_WAYPOINTS[GameState.seekingWaypoint, 2];
						GameState.moveToWaypoint = GameState.seekingWaypoint = -1;
					}
				}
			}
		}

		private void ProcessTimers(long currentTime)
		{
			ProcessMovementTimer(currentTime);
			ProcessTurnTimer(currentTime);
		}

		/// <summary>
		/// Every 50 ms the camera moves one unit toward 8 times the player tile on each axis, so an
		/// orthogonal one-tile step takes 8 ticks, about 400 ms.
		/// </summary>
		private void ProcessMovementTimer(long currentTime)
		{
			if (currentTime >= (lastMoveTime + 50))
			{
				cameraMoving = false;

				if (GameState.camera3dX < 8 * GameState.player3dX) { GameState.camera3dX++; cameraMoving = true; }
				if (GameState.camera3dX > 8 * GameState.player3dX) { GameState.camera3dX--; cameraMoving = true; }
				if (GameState.camera3dZ < 8 * GameState.player3dZ) { GameState.camera3dZ++; cameraMoving = true; }
				if (GameState.camera3dZ > 8 * GameState.player3dZ) { GameState.camera3dZ--; cameraMoving = true; }

				if (!cameraMoving)
				{
					// Detection runs once per stop at a new spot: after it runs, the stored
					// position equals the camera, so later idle ticks do nothing.
					if (lastCamera3dX != GameState.camera3dX || lastCamera3dZ != GameState.camera3dZ) // definitely stopped
					{
						// During an automatic walk intermediate stops are skipped;
						// ProcessPathFinding handles arrival itself.
						if (GameState.seekingWaypoint == -1)
						{
							DetectWaypoint();
							DetectTile();
						}

						lastCamera3dX = (int)GameState.camera3dX;
						lastCamera3dZ = (int)GameState.camera3dZ;
					}
				}

				lastMoveTime = currentTime;
			}
		}

		/// <summary>
		/// Every 2 ms the camera yaw moves 5 degrees toward facing times 45, taking the shorter way
		/// round. At yaw 10 with facing 7, the target 315 is more than 180 above, so the yaw goes
		/// down to 5 rather than up.
		/// </summary>
		private void ProcessTurnTimer(long currentTime)
		{
			if (currentTime >= (lastTurnTime + 2))
			{
				double cameraAngleY = ProgramUtil.WrapValue(GameState.camera3dAngleY);
				bool turning = false;
				double targetAngleY = GameState.player3dDirection * 45;

				if (cameraAngleY < 180 && targetAngleY > cameraAngleY + 180) { cameraAngleY -= 5; turning = true; }
				else if (cameraAngleY > 180 && targetAngleY < cameraAngleY - 180) { cameraAngleY += 5; turning = true; }
				else if (targetAngleY > cameraAngleY) { cameraAngleY += 5; turning = true; }
				else if (targetAngleY < cameraAngleY) { cameraAngleY -= 5; turning = true; }

				GameState.camera3dAngleY = cameraAngleY;

				// A stop is detected once per new resting yaw, as with the camera position in
				// ProcessMovementTimer.
				if (!turning && lastCameraAngleY != (int)GameState.camera3dAngleY) // definitely stopped
				{
					if (GameState.seekingWaypoint == -1)
					{
						DetectWaypoint();
						DetectTile();
					}

					lastCameraAngleY = (int)GameState.camera3dAngleY;
				}

				lastTurnTime = currentTime;
			}
		}

		/// <summary>
		/// Entering the database clears the current menu and resets to the first page before
		/// starting its fade.
		/// </summary>
		private void EnterDatabase()
		{
			if (GameState.room != 0)
			{
				beeper.BeepAcknowledge();

				GameState.room = 0;
				GameState.currentMenu = null;
				GameState.databasePage = 0;

				Graphics2D.RefreshDatabaseFade();
			}
		}

		/// <summary>
		/// Finds the nearest waypoint, then chooses how to leave the station.
		/// </summary>
		private void NavigateToExit(Entity entity, bool isPiratePort)
		{
			int minDistance = int.MaxValue;
			short minIndex = -1;

			for (short i = 0; i < InteriorMap.INTERIOR_WAYPOINTS.GetLength(0); i++)
			{
				int dx = GameState.player3dX - InteriorMap.INTERIOR_WAYPOINTS[i, 0];
				int dz = GameState.player3dZ - InteriorMap.INTERIOR_WAYPOINTS[i, 1];
				int distance = dx * dx + dz * dz;

				if (distance < minDistance)
				{
					minDistance = distance;
					minIndex = i;
				}
			}

			// At a dockable entity a player with an outstanding fine, outside a pirate port, is
			// sent to waypoint 39 instead. Otherwise a nearest waypoint index of 22 or less leaves
			// at once and a higher one walks to waypoint 22 first.
			if (GameUtil.CanDock(entity))
			{
				if (GameState.fine <= 0 | isPiratePort)
				{
					if (minIndex <= 22)
					{
						Leave();
					}
					else
					{
						SeekWaypoint(22);
					}
				}
				else
				{
					SeekWaypoint(39);
				}
			}
			else
			{
				Leave();
			}
		}

		/// <summary>
		/// Always switches to room 5 and drops any automatic walk; the transition out runs only
		/// while the destruction system is off.
		/// </summary>
		private void Leave()
		{
			beeper.BeepAcknowledge();

			GameState.room = 5;
			GameState.moveToWaypoint = GameState.seekingWaypoint = -1;

			if (GameState.destructionSystemOn)
			{
				ProgramUtil.SetMessage(ProgramState.language.GetText("cannotLeaveDestructOn"));
			}
			else
			{
				GameUtil.Transition(GameState.zoom, 0);
			}
		}

		/// <summary>
		/// Each shop entry sets the room and then loads the menu for that room, so the room must be
		/// assigned first.
		/// </summary>
		private void EnterAddonsShop()
		{
			if (GameState.room != 4)
			{
				beeper.BeepAcknowledge();

				GameState.room = 4;
				GameState.currentMenu = GameUtil.GetCurrentMenuFromRoom(GameState.room);
			}
		}

		private void EnterPartsShop()
		{
			if (GameState.room != 3)
			{
				beeper.BeepAcknowledge();

				GameState.room = 3;
				GameState.currentMenu = GameUtil.GetCurrentMenuFromRoom(GameState.room);
			}
		}

		private void EnterScrapyard()
		{
			if (GameState.room != 6)
			{
				beeper.BeepAcknowledge();

				GameState.room = 6;
				GameState.currentMenu = GameUtil.GetCurrentMenuFromRoom(GameState.room);
			}
		}

		private void EnterBar()
		{
			if (GameState.room != 1)
			{
				beeper.BeepAcknowledge();

				GameState.room = 1;
				GameState.currentMenu = GameUtil.GetCurrentMenuFromRoom(GameState.room);
			}
		}

		private void EnterBank()
		{
			if (GameState.room != 10)
			{
				beeper.BeepAcknowledge();

				GameState.room = 10;
			}
		}

		/// <summary>
		/// On the first entry the collectible is added, the shelves are updated and a message and
		/// headline are set. The Contains check keeps this to once, while later entries only change
		/// the room.
		/// </summary>
		private void EnterPirateShop()
		{
			if (GameState.room != 8)
			{
				beeper.BeepAcknowledge();

				Entity entity = GameUtil.GetCurrentEntity(GameUtil.GetCurrentSystem());

				if (!AttributeUtil.Contains(GameState.collectibles, 253))
				{
					AttributeUtil.Add(GameState.collectibles, 253);

					InteriorUtil.UpdateInteriorShelves();

					ProgramUtil.SetMessage(ProgramState.language.GetText("collectedCollectible", ProgramState.language.GetTileName(253)));
					GameState.headline = ProgramState.language.GetText("eventCollectible") + entity.name;
				}

				GameState.room = 8;
				GameState.currentMenu = GameUtil.GetCurrentMenuFromRoom(GameState.room);
			}
		}

		/// <summary>
		/// Bounty ships are updated before switching rooms; unlike the other entries, this one
		/// makes no sound.
		/// </summary>
		private void EnterAdministration()
		{
			if (GameState.room != 12)
			{
				GameUtil.UpdateBountyShips();

				GameState.room = 12;
			}
		}
	}
}
