using System;

namespace Game
{
	/// <summary>
	/// Game actions shared by the processors and the ships.
	/// </summary>
	static class GameUtil
	{
		private static readonly Random random = new Random();
		/// <summary>
		/// The cells reached by the last flood, nearest to its start first.
		/// </summary>
		private static readonly int[] floodX = new int[Constant.MAX_ENTITY_WIDTH * Constant.MAX_ENTITY_DEPTH];
		private static readonly int[] floodZ = new int[Constant.MAX_ENTITY_WIDTH * Constant.MAX_ENTITY_DEPTH];

		/*
		 * FLOOD FILL
		 * Cells marked in GameState.floodFillMap are not flooded again until the next reset, so
		 * floods on the same body between two resets never cover the same cell twice.
		 */

		public static void ResetFloodFill()
		{
			if (GameState.floodFillMap == null)
			{
				GameState.floodFillMap = new bool[Constant.MAX_ENTITY_WIDTH, Constant.MAX_ENTITY_DEPTH];
			}
			else
			{
				Array.Clear(GameState.floodFillMap);
			}

			GameState.floodFillResets++;
		}

		/// <summary>
		/// Collects the patch of the resource tile that lies on yard ground and is 4-connected to
		/// (x, z): each cell is counted into transientResourceCount and set to clear.
		/// </summary>
		public static void SearchYardForResource(Entity entity, int x, int z, byte tile, byte clear)
		{
			int count = Flood(entity, x, z, Constant.TILE_GROUND_YARD, true, tile);

			for (int i = 0; i < count; i++)
			{
				entity.SetAirRaw(floodX[i], floodZ[i], clear);
			}

			GameState.transientResourceCount += (short)count;
		}

		/// <summary>
		/// Finds the free cell nearest to (x, z) on the patch of groundTile 4-connected to it, and
		/// puts it in lastFilledX/Z (they stay as they were when there is none). The start cell
		/// itself may be on other ground, such as the machine that places. cancelFlood is set when
		/// the patch holds the cell cancelFloodOnX/Z.
		/// </summary>
		public static void FindLocationToPlace(Entity entity, int x, int z, byte groundTile)
		{
			int count = Flood(entity, x, z, groundTile, false, 0);
			bool found = false;

			for (int i = 0; i < count; i++)
			{
				if (floodX[i] == GameState.cancelFloodOnX && floodZ[i] == GameState.cancelFloodOnZ)
				{
					GameState.cancelFlood = true;
				}

				if (!found && entity.GetGroundRaw(floodX[i], floodZ[i]) == groundTile && TileUtil.TileIsPassable(entity.GetAirRaw(floodX[i], floodZ[i])))
				{
					GameState.lastFilledX = floodX[i];
					GameState.lastFilledZ = floodZ[i];
					found = true;
				}
			}
		}

		/// <summary>
		/// Floods from (x, z) over the 4-connected cells whose ground is groundTile and, when
		/// matchAir is set, whose air is airTile. The start cell is always taken unless it is off
		/// the map or already flooded. The cells go to floodX/Z in the order reached; the count is
		/// returned.
		/// </summary>
		private static int Flood(Entity entity, int x, int z, byte groundTile, bool matchAir, byte airTile)
		{
			int width = entity.GetWidth();
			int depth = entity.GetEditableDepth();

			if (x < 0 || z < 0 || x >= width || z >= depth || GameState.floodFillMap[x, z])
			{
				return 0;
			}

			GameState.floodFillMap[x, z] = true;
			floodX[0] = x;
			floodZ[0] = z;
			int count = 1;

			for (int i = 0; i < count; i++)
			{
				// The four neighbours: right, left, down and up.
				for (int n = 0; n < 4; n++)
				{
					int nextX = floodX[i] + (n == 0 ? 1 : n == 1 ? -1 : 0);
					int nextZ = floodZ[i] + (n == 2 ? 1 : n == 3 ? -1 : 0);

					if (nextX >= 0 && nextZ >= 0 && nextX < width && nextZ < depth && !GameState.floodFillMap[nextX, nextZ]
						&& entity.GetGroundRaw(nextX, nextZ) == groundTile && (!matchAir || entity.GetAirRaw(nextX, nextZ) == airTile))
					{
						GameState.floodFillMap[nextX, nextZ] = true;
						floodX[count] = nextX;
						floodZ[count] = nextZ;
						count++;
					}
				}
			}

			return count;
		}
		/*
		 * CURRENT PLACE
		 */

		/// <summary>
		/// The system the player is in, or null outside any system.
		/// </summary>
		public static System GetCurrentSystem()
		{
			if (GameState.systems == null || GameState.inSystem < 0 || GameState.inSystem >= GameState.systems.Length)
			{
				return null;
			}

			return GameState.systems[GameState.inSystem];
		}

		/// <summary>
		/// The body the player is at in the given system, or null when there is none.
		/// </summary>
		public static Entity GetCurrentEntity(System system)
		{
			if (system == null || system.entities == null || GameState.inEntity < 0 || GameState.inEntity >= system.entities.Length)
			{
				return null;
			}

			return system.entities[GameState.inEntity];
		}

		public static Entity GetCurrentEntity()
		{
			return GetCurrentEntity(GetCurrentSystem());
		}

		/// <summary>
		/// Whether a star lights the system's bodies: the open field, the red wormhole and the
		/// nebula have none.
		/// </summary>
		public static bool IsSystemLit(System system)
		{
			return system.type != Constant.SYSTEM_OPEN && system.type != Constant.SYSTEM_NEBULA && system.type != Constant.SYSTEM_WORMHOLE;
		}

		/// <summary>
		/// Only a star port (entity type 7) takes the ship in. While the player is at one, the
		/// inside is the station's as well as the ship's.
		/// </summary>
		public static bool CanDock(Entity entity)
		{
			return entity != null && entity.type == 7;
		}

		/// <summary>
		/// A pirate port is a station the generator marked with the pirate subType.
		/// </summary>
		public static bool IsEntityPiratePort(System system, Entity entity)
		{
			return entity != null && entity.type == Constant.ENTITY_BIG_TYPE_SPACESTATION && entity.subType == Constant.ENTITY_SUB_TYPE_PIRATE_PORT;
		}

		/// <summary>
		/// The index of the system at the cosmos coordinates (x, z), or -1 when none lies there.
		/// </summary>
		public static int FindSystemIndex(int x, int z)
		{
			for (int i = 0; i < GameState.systemCount; i++)
			{
				if (GameState.systems[i] != null && GameState.systems[i].x == x && GameState.systems[i].z == z)
				{
					return i;
				}
			}

			return -1;
		}

		/*
		 * VIEWS AND TRAVEL
		 * GameState.zoom is 1 on the cosmos map, 100 in a system and 500 on a body; perspective 0
		 * is the view from outside and 1 inside the ship.
		 */

		/// <summary>
		/// Starts the door transition to the view at this zoom and perspective, in the room the
		/// player is in (a caller that leaves a room sets GameState.room first).
		/// </summary>
		public static void Transition(int zoom, byte perspective)
		{
			Transition(zoom, perspective, GameState.room);
		}

		/// <summary>
		/// Starts the door transition: the door closes, the view changes to these while the
		/// screen is covered (GameProcessor.ProcessTransitions), and the door opens again.
		/// </summary>
		public static void Transition(int zoom, byte perspective, byte room)
		{
			GameState.seekingZoom = zoom;
			GameState.seekingPerspective = perspective;
			GameState.seekingRoom = room;
			ProgramState.transitionStage = 1;
		}

		/// <summary>
		/// The zoom the view eases to, by a quarter every 40 ms (OverviewProcessor).
		/// </summary>
		public static void SetZoom(int zoom)
		{
			GameState.targetZoom = zoom;
		}

		/// <summary>
		/// Each flagging gives the next flag colour, and after the last one takes the flag off.
		/// </summary>
		public static void FlagSystem(System system)
		{
			system.flag = (byte)((system.flag + 1) % Constant.FLAG_COLOURS.Length);
		}

		public static void FlagEntity(Entity entity)
		{
			entity.flag = (byte)((entity.flag + 1) % Constant.FLAG_COLOURS.Length);
		}

		/// <summary>
		/// The cosmos map asks for a system's name; GameProcessor takes the typed text on Enter.
		/// </summary>
		public static void InitialiseSearchForSystem()
		{
			GameState.searchingForSystem = true;
			ProgramState.typing = true;
			ProgramState.typedString = "";
		}

		/// <summary>
		/// Aims the wormhole at the first wormhole system after the current one in the systems'
		/// order, coming round to the start, so the current one is found last. False when the
		/// cosmos has none.
		/// </summary>
		public static bool TargetNextWormhole()
		{
			for (int i = 1; i <= GameState.systemCount; i++)
			{
				int index = (GameState.inSystem + i) % GameState.systemCount;
				if (GameState.systems[index] != null && GameState.systems[index].type == Constant.SYSTEM_WORMHOLE)
				{
					GameState.wormholeTargetSystem = index;
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// The half height of the ellipse (twice as wide) on which the ship circles a body of
		/// this type, just outside the body as SpaceDrawUtil draws it. It stays within the 9 rows
		/// and 18 columns around the body inside which the ship may land.
		/// </summary>
		public static int GetOrbitSize(byte entityType)
		{
			switch (entityType)
			{
				case Constant.ENTITY_GAS_GIANT: return 7;
				case Constant.ENTITY_PLANET: return 6;
				case Constant.ENTITY_MOON: return 5;
				default: return 3;
			}
		}

		public static int GetSystemOrbitSize(byte systemType)
		{
			return Constant.SYSTEM_ORBIT_SIZES[systemType];
		}

		public static short GetFactionColour(int faction)
		{
			return Constant.FACTION_COLOURS[faction];
		}

		/*
		 * TRANSMISSIONS
		 */

		/// <summary>
		/// The transmission the panel shows, or null while there is none.
		/// </summary>
		public static Transmission GetCurrentTransmission()
		{
			if (GameState.transmissions == null || GameState.viewingTransmission < 0 || GameState.viewingTransmission >= GameState.transmissions.Count)
			{
				return null;
			}

			return GameState.transmissions[GameState.viewingTransmission];
		}

		/// <summary>
		/// Sends a transmission from the speaker with this portrait frame, from nowhere in
		/// particular, from a system, or from a body in a system.
		/// </summary>
		public static void SendTransmission(byte frame, string text)
		{
			AddTransmission(new Transmission(frame, text));
		}

		public static void SendTransmission(byte frame, int systemIndex, string text)
		{
			AddTransmission(new Transmission(frame, systemIndex, text));
		}

		public static void SendTransmission(byte frame, int systemIndex, int entityIndex, string text)
		{
			AddTransmission(new Transmission(frame, systemIndex, entityIndex, text));
		}

		/// <summary>
		/// A new transmission becomes the current one, unseen, so its indicator flashes.
		/// </summary>
		private static void AddTransmission(Transmission transmission)
		{
			if (GameState.transmissions == null)
			{
				GameState.transmissions = new global::System.Collections.Generic.List<Transmission>();
			}

			GameState.transmissions.Add(transmission);
			GameState.viewingTransmission = GameState.transmissions.Count - 1;
			WriteCaptainsLog(transmission.text);
		}

		/// <summary>
		/// Each transmission is written into the captain's log, a line for each of its lines, the
		/// oldest lines giving way once the log is full.
		/// </summary>
		public static void WriteCaptainsLog(string text)
		{
			string[] log = GameState.captainsLog;

			foreach (string line in text.Split("<br/>"))
			{
				int free = Array.IndexOf(log, null);
				if (free < 0)
				{
					Array.Copy(log, 1, log, 0, log.Length - 1);
					free = log.Length - 1;
				}
				log[free] = line;
			}
		}

		/*
		 * PLAYER
		 */

		/// <summary>
		/// The player's state for a new cosmos (the species, GameState.doggos, is kept): on the
		/// bridge of a ship in orbit of the home planet (the system view), with a captain and a first
		/// officer of the player's species, 1000 chits and a full tank of 10 petroop, at the start of
		/// the story. The generator then sets the positions in the cosmos and the system.
		/// </summary>
		public static void ResetPlayer()
		{
			GameState.inSystem = Constant.HOME_SYSTEM;
			GameState.inEntity = GameState.targetEntity = Constant.HOME_ENTITY;
			GameState.zoom = GameState.targetZoom = GameState.seekingZoom = GameState.lastZoom = 100;
			GameState.zoomReal = 100;
			GameState.perspective = GameState.seekingPerspective = PerspectiveIndex.GAME_3D;
			GameState.room = GameState.lastRoom = GameState.seekingRoom = RoomIndex.BRIDGE;
			GameState.cosmosPosX = GameState.cosmosPosZ = GameState.systemPosX = GameState.systemPosZ = GameState.bodyPosX = GameState.bodyPosZ = 0;
			GameState.flipSide = GameState.shields = GameState.parkingOrbit = GameState.hasFoundSanctuary = GameState.convertFuelToPetroop = GameState.destructionSystemOn = false;
			GameState.dampeners = true;
			GameState.shipDirection = 0;

			Array.Clear(GameState.inventory);
			Array.Clear(GameState.crew);
			Array.Clear(GameState.crewFrames);
			Array.Clear(GameState.addons);
			Array.Clear(GameState.shipComponents);
			Array.Clear(GameState.collectibles);
			byte species = GameState.doggos ? (byte)7 : (byte)1;
			GameState.crew[0, 0] = species;
			GameState.crew[0, 1] = 0;
			GameState.crew[1, 0] = species;
			GameState.crew[1, 1] = 1;

			GameState.chits = 1000;
			GameState.bankChits = GameState.fine = 0;
			GameState.petroop = GameState.maxPetroop = 10;
			GameState.storyPoint = StoryIndex.START;
			GameState.engineColour = 11;
			GameState.wormholeTargetSystem = -1;
			GameState.visitedSystems = GameState.rockBlasterHighScore = GameState.viewingTransmission = 0;
			GameState.cosmosClock = 0;
			GameState.headline = null;
			GameState.bounties = new global::System.Collections.Generic.List<int>();
			GameState.transmissions = new global::System.Collections.Generic.List<Transmission>();
			GameState.captainsLog = new string[ProgramState.MAX_CAPTAINS_LOG_LINES];
		}

		/// <summary>
		/// The rooms that the view from outside opens put the player on their waypoint, so that
		/// leaving them finds the player at their door; a new game starts on the bridge this way.
		/// The database's fade must exist before it runs, also in a game loaded there.
		/// </summary>
		public static void SetRoom(byte room)
		{
			GameState.room = room;

			switch (room)
			{
				case Constant.BRIDGE: InteriorUtil.Set3DToWaypoint(0); break;
				case Constant.CARGO_BAY: InteriorUtil.Set3DToWaypoint(10); break;
				case Constant.ENGINEERING: InteriorUtil.Set3DToWaypoint(19); break;
				case Constant.DATABASE: Graphics2D.RefreshDatabaseFade(); break;
				// A game loaded at a card table or in the maze starts that game afresh.
				case Constant.SPACE_JACK: MiniGameUtil.ResetSpacejack(); break;
				case Constant.MAZE_BASE: MiniGameUtil.ResetMazeBase(); break;
				// A game loaded in a shop or the bar gets its list as entering the room does.
				case Constant.BAR: case Constant.PARTS_SHOP: case Constant.ADDONS_SHOP: case Constant.SCRAP_SHOP: case Constant.PIRATE_HIDEOUT:
					GameState.currentMenu = GetCurrentMenuFromRoom(room); break;
			}
		}

		/*
		 * BODY VIEW
		 */

		/// <summary>
		/// The map tile under the player from the body position. A round body's near side starts
		/// at bodyPosX -W and its far side, W columns on, at the same bodyPosX; a flat body is
		/// centred on bodyPosX 0.
		/// </summary>
		public static void UpdateTransientPosition(Entity entity)
		{
			int width = entity.GetEditableWidth();
			GameState.transientPlayerTileX = GameState.bodyPosX + (entity.CanFlip() ? width + (GameState.flipSide ? width : 0) : width / 2);
			GameState.transientPlayerTileZ = GameState.bodyPosZ + entity.GetEditableDepth() / 2;
		}

		/// <summary>
		/// Whether a star at the centre can be drained: the centres that Downgrade changes.
		/// </summary>
		public static bool SystemHasSun(System system)
		{
			return Constant.SYSTEM_CENTRE_DECAY_RESULT[system.type] != system.type;
		}

		/// <summary>
		/// Changes one of the body's ratings: SCIENCE, TOURISM or PRODUCTION.
		/// </summary>
		public static void ModifyEntityRating(Entity entity, int rating, int delta)
		{
			switch (rating)
			{
				case Constant.SCIENCE: entity.ratingScience += delta; break;
				case Constant.TOURISM: entity.ratingTourism += delta; break;
				case Constant.PRODUCTION: entity.ratingProduction += delta; break;
			}
		}

		/// <summary>
		/// Opens the sign dialog for the tile: what is typed next becomes the sign's text.
		/// </summary>
		public static void InitialiseSign(int systemIndex, int entityIndex, int x, int z)
		{
			GameState.placeSignInSystem = systemIndex;
			GameState.placeSignOnEntity = entityIndex;
			GameState.placeSignAtX = x;
			GameState.placeSignAtZ = z;
			GameState.placingSign = true;
			ProgramState.typing = true;
			ProgramState.typedString = "";
		}

		/// <summary>
		/// Adds the sign after the others, while there is room.
		/// </summary>
		public static void PlaceSign(string text, int systemIndex, int entityIndex, int x, int z)
		{
			if (GameState.signCount < Constant.MAX_SIGNS)
			{
				GameState.signs[GameState.signCount++] = new Sign(text, systemIndex, entityIndex, x, z);
			}
		}

		/*
		 * CREW AND FLEET
		 * crew[i, 0] is a member's species (0 marks an empty slot) and crew[i, 1] the position.
		 */

		/// <summary>
		/// The first crew member in the position, or -1.
		/// </summary>
		public static int GetCrewIndexOfType(byte position)
		{
			for (int i = 0; i < GameState.crew.GetLength(0); i++)
			{
				if (GameState.crew[i, 0] != 0 && GameState.crew[i, 1] == position)
				{
					return i;
				}
			}

			return -1;
		}

		public static void RemoveCrew(int index)
		{
			GameState.crew[index, 0] = 0;
			GameState.crew[index, 1] = 0;
		}

		/// <summary>
		/// Takes a recruit into the first empty crew slot and their bunk; false when the crew is full.
		/// </summary>
		public static bool AddCrew(byte species, byte position)
		{
			for (int i = 0; i < ProgramState.CREW_SIZE; i++)
			{
				if (GameState.crew[i, 0] == 0)
				{
					GameState.crew[i, 0] = species;
					GameState.crew[i, 1] = position;
					InteriorUtil.UpdateInteriorQuarters();
					return true;
				}
			}

			return false;
		}

		/*
		 * SHOPS
		 * Each station sets its own prices: every price there is off by the same share, -10% to
		 * +10% by the station's index, so selling back never pays more than buying.
		 */

		/// <summary>
		/// The menu of the shop in this room (the bar, the parts, addon and scrap shops, the black
		/// market), or null in a room with no shop.
		/// </summary>
		public static ShopItem[] GetCurrentMenuFromRoom(byte room)
		{
			switch (room)
			{
				case Constant.BAR: return Constant.BAR_MENU;
				case Constant.PARTS_SHOP: return Constant.PARTS_SHOP_MENU;
				case Constant.ADDONS_SHOP: return Constant.ADDONS_SHOP_MENU;
				case Constant.SCRAP_SHOP: return Constant.SCRAP_SHOP_MENU;
				case Constant.PIRATE_HIDEOUT: return Constant.PIRATE_SHOP_MENU;
				default: return null;
			}
		}

		public static int AdjustBuyPrice(int price, int entityIndex)
		{
			return price * (100 + entityIndex * 13 % 21 - 10) / 100;
		}

		public static int AdjustSellPrice(int price, int entityIndex)
		{
			return price * (100 + entityIndex * 13 % 21 - 10) / 100;
		}

		/// <summary>
		/// A new ship of the player's fleet (faction 4) from the ship factory: it sets off from the
		/// player's tile with the crew member at crewIndex in command, and costs the chosen menu
		/// item's price. False when every ship slot is taken.
		/// </summary>
		public static bool AddShip(int crewIndex)
		{
			if (GameState.shipCount >= GameState.ships.Length)
			{
				return false;
			}

			System system = GetCurrentSystem();
			Entity entity = GetCurrentEntity(system);
			GameState.ships[GameState.shipCount++] = new Ship(LanguageUtil.GenerateUnknownName(), 4, GameState.crew[crewIndex, 0], GameState.engineColour,
				system.x, system.z, entity.x, entity.z, GameState.transientPlayerTileX, GameState.transientPlayerTileZ, true);

			if (!GameState.unlimitedMode)
			{
				GameState.chits -= GameState.currentMenu[GameState.menuChoice].BuyPrice;
			}

			return true;
		}

		/// <summary>
		/// Lists the ships at the current system's place in the cosmos, each with its slot in
		/// GameState.ships as transientIndex. On the bridge the selection is kept inside the list.
		/// </summary>
		public static void UpdateSystemShips()
		{
			global::System.Collections.Generic.List<Ship> ships = new global::System.Collections.Generic.List<Ship>();
			System system = GetCurrentSystem();

			for (int i = 0; system != null && i < GameState.shipCount; i++)
			{
				Ship ship = GameState.ships[i];

				if (ship != null && ship.cosmosX == system.x && ship.cosmosZ == system.z)
				{
					ship.transientIndex = i;
					ships.Add(ship);
				}
			}

			GameState.transientSystemShips = ships;

			if (GameState.room == Constant.BRIDGE && (GameState.selectedShip < 0 || GameState.selectedShip >= ships.Count))
			{
				GameState.selectedShip = 0;
			}
		}

		/// <summary>
		/// The bridge opens on the stats panel, with the first local ship and order selected and
		/// no manoeuvre running.
		/// </summary>
		public static void ResetBridge()
		{
			GameState.bridgeInterface = 0;
			GameState.selectedShip = GameState.selectedOrder = 0;
			GameState.drawRamLines = GameState.drawEvasion = false;
			UpdateSystemShips();
		}

		/// <summary>
		/// A local ship's line on the bridge: name, species and what it is doing, with the body of
		/// the order it works on.
		/// </summary>
		public static string GetShipFullStatus(Ship ship)
		{
			string place = "";

			if (ship.orderIndex < ship.orders.Count)
			{
				int[] order = ship.orders[ship.orderIndex];
				// A body the energy funnel has destroyed leaves its slot empty.
				Entity target = GameState.systems[order[0]].entities[order[1]];
				place = target != null ? target.name : ProgramState.language.GetText("nothing");
			}

			string action = ProgramState.language.GetText(ship.active ? "shipAction" + ship.currentAction : "shipStopped", place);
			return ProgramState.language.GetText("shipStatus", ship.name, ProgramState.language.GetText("species" + ship.species), action);
		}

		/// <summary>
		/// A wanted ship's line at administration: the system it is in, if it is in one.
		/// </summary>
		public static string GetShipBountyStatus(Ship ship)
		{
			int systemIndex = FindSystemIndex(ship.cosmosX, ship.cosmosZ);
			return systemIndex > -1
				? ProgramState.language.GetText("bountySeen", ship.name, GameState.systems[systemIndex].name)
				: ProgramState.language.GetText("bountyUnknown", ship.name);
		}

		/// <summary>
		/// Twelve cells of junk for a station seen from the bridge; a seed always gives the same line.
		/// </summary>
		public static string GetRandomScrapString(int seed)
		{
			const string scrap = "░▒▓▄▀■═╬";
			Random seeded = new Random(seed);
			char[] line = new char[12];

			for (int i = 0; i < line.Length; i++)
			{
				line[i] = scrap[seeded.Next(scrap.Length)];
			}

			return new string(line);
		}

		/// <summary>
		/// The language key of a fleet order's action (Ship.ExecuteCurrentOrder's ids 0-3).
		/// </summary>
		public static string GetActionName(int action)
		{
			return "orderAction" + action;
		}

		/// <summary>
		/// The first of a species' four portrait frames, dim to alert: cattos 0, scallywags 4,
		/// Lintorians 8, Beeboops 12, doggos 27. Any other species shows static.
		/// </summary>
		public static byte GetPotraitFrame(byte species)
		{
			switch (species)
			{
				case 1: return 0;
				case 2: return Speakers.Lintorian;
				case 3: return 4;
				case 4: return Speakers.Beeboop;
				case 7: return 27;
				default: return Constant.CONT_SYS;
			}
		}

		public static byte GetRandomFrame(byte species)
		{
			byte frame = GetPotraitFrame(species);
			return frame == Constant.CONT_SYS ? frame : (byte)(frame + random.Next(4));
		}

		/// <summary>
		/// Every crew member takes a fresh frame of their species.
		/// </summary>
		public static void UpdateCrewFrames()
		{
			for (int i = 0; i < GameState.crewFrames.Length; i++)
			{
				GameState.crewFrames[i] = GetRandomFrame(GameState.crew[i, 0]);
			}
		}

		/*
		 * ACTIVE TILES
		 * Slots before lastActiveTile hold the machines that run every pass; a SystemIndex of -1
		 * marks a free slot, and firstUnusedActiveTile is the first of those.
		 */

		/// <summary>
		/// Lists the machines of every body in the cosmos afresh, as a loaded game starts.
		/// </summary>
		public static void CheckCosmosForActiveTiles()
		{
			GameState.activeTiles = new ActiveTile[Constant.MAX_ACTIVE_TILES];

			for (int i = 0; i < GameState.activeTiles.Length; i++)
			{
				GameState.activeTiles[i] = new ActiveTile(-1, -1, 0, 0);
			}

			GameState.firstUnusedActiveTile = 0;
			GameState.lastActiveTile = 0;

			for (int s = 0; s < GameState.systems.Length; s++)
			{
				if (GameState.systems[s] != null && GameState.systems[s].entities != null)
				{
					for (int e = 0; e < GameState.systems[s].entities.Length; e++)
					{
						if (GameState.systems[s].entities[e] != null)
						{
							CheckEntityForActiveTiles(GameState.systems[s].entities[e], s, e);
						}
					}
				}
			}

			SortActiveTiles();
		}

		/// <summary>
		/// Adds each machine on the body that is not listed yet, and marks the list dirty when it
		/// does.
		/// </summary>
		public static void CheckEntityForActiveTiles(Entity entity, int systemIndex, int entityIndex)
		{
			for (int x = 0; x < entity.GetWidth(); x++)
			{
				for (int z = 0; z < entity.GetEditableDepth(); z++)
				{
					if (TileUtil.AirTileTypeIsActive(entity.GetAirRaw(x, z)) && !ActiveTileIsListed(systemIndex, entityIndex, x, z) && GameState.firstUnusedActiveTile < GameState.activeTiles.Length)
					{
						GameState.activeTiles[GameState.firstUnusedActiveTile] = new ActiveTile(systemIndex, entityIndex, x, z);
						GameState.lastActiveTile = Math.Max(GameState.lastActiveTile, GameState.firstUnusedActiveTile + 1);
						GameState.activeTilesDirty = true;
						UpdateFirstFreeActiveTile();
					}
				}
			}
		}

		private static bool ActiveTileIsListed(int systemIndex, int entityIndex, int x, int z)
		{
			for (int i = 0; i < GameState.lastActiveTile; i++)
			{
				ActiveTile tile = GameState.activeTiles[i];
				if (tile.SystemIndex == systemIndex && tile.EntityIndex == entityIndex && tile.X == x && tile.Z == z)
				{
					return true;
				}
			}

			return false;
		}

		public static void UpdateFirstFreeActiveTile()
		{
			int i = 0;
			while (i < GameState.activeTiles.Length && GameState.activeTiles[i].SystemIndex != -1)
			{
				i++;
			}

			GameState.firstUnusedActiveTile = i;
		}

		/// <summary>
		/// Groups the listed tiles by system and entity, so a body's machines run one after another
		/// and share one flood-fill state, and packs the free slots at the end.
		/// </summary>
		public static void SortActiveTiles()
		{
			int used = 0;
			for (int i = 0; i < GameState.lastActiveTile; i++)
			{
				if (GameState.activeTiles[i].SystemIndex != -1)
				{
					ActiveTile tile = GameState.activeTiles[i];
					int j = used;
					// An insertion sort keeps the tiles of one body in the order they were found.
					while (j > 0 && (GameState.activeTiles[j - 1].SystemIndex > tile.SystemIndex || GameState.activeTiles[j - 1].SystemIndex == tile.SystemIndex && GameState.activeTiles[j - 1].EntityIndex > tile.EntityIndex))
					{
						GameState.activeTiles[j] = GameState.activeTiles[j - 1];
						j--;
					}
					GameState.activeTiles[j] = tile;
					used++;
				}
			}

			for (int i = used; i < GameState.lastActiveTile; i++)
			{
				GameState.activeTiles[i] = new ActiveTile(-1, -1, 0, 0);
			}

			GameState.lastActiveTile = used;
			GameState.activeTilesDirty = false;
			UpdateFirstFreeActiveTile();
		}

		/*
		 * BACKGROUND
		 */

		/// <summary>
		/// The wind: clouds (sky 197 and 198) drift one cell east, wrapping round the map, and now
		/// and then one grows beside another or thins away.
		/// </summary>
		public static void ProcessClouds(Entity entity)
		{
			int width = entity.GetWidth();

			for (int z = 0; z < entity.GetEditableDepth(); z++)
			{
				byte wrapped = entity.GetSkyRaw(width - 1, z);
				for (int x = width - 1; x > 0; x--)
				{
					MoveCloud(entity, x - 1, x, z);
				}
				if (wrapped == 197 || wrapped == 198)
				{
					if (entity.GetSkyRaw(0, z) == 0) { entity.SetSkyRaw(0, z, wrapped); }
					if (entity.GetSkyRaw(width - 1, z) == wrapped) { entity.SetSkyRaw(width - 1, z, 0); }
				}
			}

			int cloudX = random.Next(width);
			int cloudZ = random.Next(entity.GetEditableDepth());
			if (entity.GetSkyRaw(cloudX, cloudZ) == 197)
			{
				if (random.Next(2) == 0)
				{
					entity.SetSkyRaw(cloudX, cloudZ, 0);
				}
				else if (cloudZ + 1 < entity.GetEditableDepth() && entity.GetSkyRaw(cloudX, cloudZ + 1) == 0)
				{
					entity.SetSkyRaw(cloudX, cloudZ + 1, 197);
				}
			}
		}

		private static void MoveCloud(Entity entity, int fromX, int toX, int z)
		{
			byte sky = entity.GetSkyRaw(fromX, z);
			if ((sky == 197 || sky == 198) && entity.GetSkyRaw(toX, z) == 0)
			{
				entity.SetSkyRaw(toX, z, sky);
				entity.SetSkyRaw(fromX, z, 0);
			}
		}

		/// <summary>
		/// The shooting star falls one cell down and right a step. Once below the screen it starts
		/// again from a random point above it, so a while may pass before it is seen again.
		/// </summary>
		public static void ProcessShootingStar()
		{
			GameState.shootingStarX++;
			GameState.shootingStarY++;

			if (GameState.shootingStarY >= ProgramState.screenHeight)
			{
				GameState.shootingStarX = -256 + random.Next(768);
				GameState.shootingStarY = -random.Next(256);
			}
		}

		/*
		 * BOUNTIES
		 */

		/// <summary>
		/// The ships with a bounty on them, from their indices in GameState.bounties. The selection
		/// is kept inside the list.
		/// </summary>
		public static void UpdateBountyShips()
		{
			GameState.transientBountyShips = new global::System.Collections.Generic.List<Ship>();

			foreach (int shipIndex in GameState.bounties)
			{
				if (GameState.ships != null && shipIndex >= 0 && shipIndex < GameState.ships.Length && GameState.ships[shipIndex] != null)
				{
					GameState.transientBountyShips.Add(GameState.ships[shipIndex]);
				}
			}

			if (GameState.selectedShip >= GameState.transientBountyShips.Count)
			{
				GameState.selectedShip = 0;
			}
		}

		/*
		 * THE COSMOS TURNING
		 */

		/// <summary>
		/// One turn of the galaxy, about once a second: the clock ticks, and the galaxy turns a
		/// degree, wrapping back up to 359 after 0.
		/// </summary>
		public static void ProcessCosmos()
		{
			GameState.cosmosClock++;
			GameState.galaxyAngle--;

			if (GameState.galaxyAngle < 0)
			{
				GameState.galaxyAngle += 360;
			}
		}

		/// <summary>
		/// Every ship follows its orders a step, then the list of ships in the player's system is
		/// made afresh.
		/// </summary>
		public static void ProcessShips()
		{
			for (int i = 0; i < GameState.shipCount; i++)
			{
				if (GameState.ships[i] != null)
				{
					GameState.runningProcessShipIndex = i;
					GameState.ships[i].Process();
				}
			}

			UpdateSystemShips();
		}

		/// <summary>
		/// Every active pirate ship carries a bounty, and a ship that is gone or stopped no longer
		/// does.
		/// </summary>
		public static void ProcessBounties()
		{
			for (int i = GameState.bounties.Count - 1; i >= 0; i--)
			{
				int shipIndex = GameState.bounties[i];
				if (shipIndex < 0 || shipIndex >= GameState.shipCount || GameState.ships[shipIndex] == null || !GameState.ships[shipIndex].active)
				{
					GameState.bounties.RemoveAt(i);
				}
			}

			for (int i = 0; i < GameState.shipCount; i++)
			{
				if (GameState.ships[i] != null && GameState.ships[i].active && GameState.ships[i].faction == Faction.PIRATE && !GameState.bounties.Contains(i))
				{
					GameState.bounties.Add(i);
				}
			}

			UpdateBountyShips();
		}

		/// <summary>
		/// Once a second while the self-destruct counts down: a beep, and at zero the ship is
		/// lost as the bridge warns, the cosmos's save with it, and the program goes back to the
		/// menu.
		/// </summary>
		public static void ProcessSelfDestructCountdown(Beeper beeper)
		{
			if (GameState.destructionSystemOn && GameState.destructionCountdown > 0)
			{
				GameState.destructionCountdown--;
				beeper.BeepError();

				if (GameState.destructionCountdown == 0)
				{
					GameState.destructionSystemOn = false;
					WriteUtil.DeleteCosmos(GameState.cosmosName);
					ProgramState.menuMode = 0;
					ProgramState.mode = Resource.Program.Menu;
					ProgramUtil.SetWarning(ProgramState.language.GetText("destructDone"));
				}
			}
		}
	}
}
