using System;
using System.Collections.Generic;

namespace Game
{
	/// <summary>
	/// Builds a new cosmos into GameState and saves it. The systems lie on a square grid: system i
	/// at column i % side and row i / side, linked to its grid neighbours (n is the row above,
	/// which the map draws higher, e the next column). The home is system 0 in one corner and the
	/// Grog system lies in the far corner; the Lintorian, Beeboop, sanctuary, two wormhole and one
	/// pirate systems are picked at random between them.
	/// </summary>
	static class CosmosGenerator
	{
		private static readonly Random random = new Random();
		/// <summary>
		/// The ground a deposit can be: the minable ores 2-10 and 12-14 and the extractable water
		/// (1), petroop seep (11) and exotic vent (16).
		/// </summary>
		private static readonly byte[] MINERALS = { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 16 };
		/// <summary>
		/// One station in this many is a pirate port.
		/// </summary>
		private const int PIRATE_PORT_CHANCE = 4;
		private const byte TILE_AIR_ICE = 93, TILE_GROUND_WATER = 1, TILE_GROUND_GRASS = 100, TILE_GROUND_FOREST = 101, TILE_GROUND_FUEL_PUMP = 126;
		private const byte TILE_AIR_GREY_ORB = 206, TILE_AIR_ANCIENT_PORTAL = 211, TILE_AIR_ENERGY_FUNNEL = 216, TILE_SKY_CLOUD = 197;

		/// <summary>
		/// Runs on WriteUtil.generationThread after GameUtil.ResetPlayer, with cosmosName set. Each
		/// stage adds a line to cosmosReadout, and the cosmos is saved at the end.
		/// </summary>
		public static void Start()
		{
			int side = Constant.COSMOS_GRID_SIZE;
			GameState.systemCount = side * side;
			GameState.systems = new System[GameState.systemCount];
			Report("generatorSystems", GameState.systemCount);

			List<int> taken = new List<int> { Constant.HOME_SYSTEM, GameState.systemCount - 1 };
			GameState.grogSystem = GameState.systemCount - 1;
			GameState.lintorianSystem = PickSystem(taken);
			GameState.beeboopSystem = PickSystem(taken);
			int sanctuarySystem = PickSystem(taken);
			int wormholeA = PickSystem(taken);
			int wormholeB = PickSystem(taken);
			int pirateSystem = PickSystem(taken);
			List<string> names = new List<string> { GenerationConstant.CATTO_SYSTEM_NAME, GenerationConstant.DOGGO_SYSTEM_NAME, GenerationConstant.LINTOR_SYSTEM_NAME, GenerationConstant.BEEP_BOP_SYSTEM_NAME, GenerationConstant.GROGOTH_SYSTEM_NAME };

			for (int i = 0; i < GameState.systemCount; i++)
			{
				byte type = RandomSystemType();
				string name = null;

				if (i == Constant.HOME_SYSTEM) { type = 12; name = GameState.doggos ? GenerationConstant.DOGGO_SYSTEM_NAME : GenerationConstant.CATTO_SYSTEM_NAME; }
				else if (i == GameState.lintorianSystem) { type = 12; name = GenerationConstant.LINTOR_SYSTEM_NAME; }
				else if (i == GameState.beeboopSystem) { type = 11; name = GenerationConstant.BEEP_BOP_SYSTEM_NAME; }
				else if (i == GameState.grogSystem) { type = 15; name = GenerationConstant.GROGOTH_SYSTEM_NAME; }
				else if (i == sanctuarySystem) { type = Constant.SYSTEM_TYPE_ANCIENT; }
				else if (i == wormholeA || i == wormholeB) { type = Constant.SYSTEM_WORMHOLE; }

				int column = i % side;
				int row = i / side;
				int jitter = GenerationConstant.SYSTEM_VARIABILITY_SPREAD / 2;
				System system = new System(name ?? RandomSystemName(names), type, 0,
					(column - side / 2) * GenerationConstant.COSMOS_HORIZONTAL_SCALE * GenerationConstant.SYSTEM_DISTANCE_SPREAD + random.Next(GenerationConstant.SYSTEM_VARIABILITY_SPREAD) - jitter,
					(row - side / 2) * GenerationConstant.COSMOS_VERTICAL_SCALE * GenerationConstant.SYSTEM_DISTANCE_SPREAD + random.Next(GenerationConstant.SYSTEM_VARIABILITY_SPREAD) - jitter);
				system.n = row > 0 ? i - side : -1;
				system.s = row < side - 1 ? i + side : -1;
				system.w = column > 0 ? i - 1 : -1;
				system.e = column < side - 1 ? i + 1 : -1;
				GameState.systems[i] = system;
			}

			Report("generatorLinks");

			for (int i = 0; i < GameState.systemCount; i++)
			{
				System system = GameState.systems[i];
				List<Entity> entities = new List<Entity>();
				int count = RandomEntityCount(system.type);

				if (i == Constant.HOME_SYSTEM)
				{
					// The home planet comes first: it is HOME_ENTITY.
					Entity home = Planet(GameState.doggos ? GenerationConstant.DOGGO_BODY_NAME : GenerationConstant.CATTO_BODY_NAME, GenerationConstant.START_DISTANCE, GenerationConstant.PLANET_MINERAL_COUNT, true, true);
					home.ratingScience = GenerationConstant.CATTO_START_SCIENCE_RATING;
					home.ratingTourism = GenerationConstant.CATTO_START_TOURISM_RATING;
					home.ratingProduction = GenerationConstant.CATTO_START_PRODUCTION_RATING;
					entities.Add(home);
					// The bodies go out from the star. The station comes second, at an odd index,
					// where a station's shop sells parts.
					Entity dock = Station(GenerationConstant.CATTO_STATION_NAME, GenerationConstant.CATTO_STATION_DISTANCE, false);
					dock.angle = GenerationConstant.CATTO_STATION_ANGLE * GenerationConstant.ANGLE_NOTCH_SIZE;
					entities.Add(dock);
					entities.Add(Planet(GameState.doggos ? GenerationConstant.DOGGO_SEED_BODY_NAME : GenerationConstant.CATTO_SEED_BODY_NAME, GenerationConstant.SEED_BODY_DISTANCE, GenerationConstant.PLANET_SEED_MINERAL_COUNT, false, false));
					count = Math.Max(count, GenerationConstant.MINIMUM_STARTING_ENTITIES);
				}
				else if (i == GameState.lintorianSystem)
				{
					entities.Add(Planet(GenerationConstant.LINTOR_BODY_NAME, GenerationConstant.START_DISTANCE, GenerationConstant.PLANET_MINERAL_COUNT, true, true));
				}
				else if (i == GameState.beeboopSystem)
				{
					entities.Add(Planet(GenerationConstant.BEEP_BOP_BODY_NAME, GenerationConstant.START_DISTANCE, GenerationConstant.PLANET_MINERAL_COUNT, false, true));
				}
				else if (i == GameState.grogSystem)
				{
					Entity grogA = Planet(GenerationConstant.GROGOTH_BODY_A_NAME, GenerationConstant.START_DISTANCE, GenerationConstant.PLANET_MINERAL_COUNT, false, true);
					Entity grogB = Planet(GenerationConstant.GROGOTH_BODY_B_NAME, GenerationConstant.SEED_BODY_DISTANCE, GenerationConstant.PLANET_MINERAL_COUNT, false, true);
					EnergyFunnel(grogA, GenerationConstant.GROG_A_ENERGY_FUNNEL_X, GenerationConstant.GROG_A_ENERGY_FUNNEL_Y);
					EnergyFunnel(grogB, GenerationConstant.GROG_B_ENERGY_FUNNEL_X, GenerationConstant.GROG_B_ENERGY_FUNNEL_Y);
					entities.Add(grogA);
					entities.Add(grogB);
				}
				else if (i == sanctuarySystem)
				{
					entities.Add(Sanctuary());
				}
				else if (i == pirateSystem)
				{
					entities.Add(Station(ProgramState.language.GetText("stationName", RandomBodyName()), Range(GenerationConstant.MIN_STATION_DISTANCE, GenerationConstant.MAX_STATION_DISTANCE), true));
				}

				while (entities.Count < count)
				{
					entities.Add(RandomEntity());
				}

				system.entities = entities.ToArray();

				if (i % side == 0)
				{
					Report("generatorBodies", system.name);
				}
			}

			Treasures(sanctuarySystem);
			Report("generatorShips", GameState.systemCount / 4);
			GenerateShips(GameState.systemCount / 4);
			GameState.signs = new Sign[Constant.MAX_SIGNS];
			GameState.signCount = 0;

			// The player starts in orbit of the home planet, in a system counted as visited.
			System homeSystem = GameState.systems[Constant.HOME_SYSTEM];
			Entity homePlanet = homeSystem.entities[Constant.HOME_ENTITY];
			homeSystem.visited = true;
			GameState.visitedSystems = 1;
			GameState.cosmosPosX = homeSystem.x;
			GameState.cosmosPosZ = homeSystem.z;
			GameState.systemPosX = (int)(Math.Sin(homePlanet.angle * Math.PI / 180) * homePlanet.distance);
			GameState.systemPosZ = (int)(-Math.Cos(homePlanet.angle * Math.PI / 180) * 0.5f * homePlanet.distance);
			GameState.systemRealX = GameState.systemPosX;
			GameState.systemRealZ = GameState.systemPosZ;

			Report("generatorSaving", GameState.cosmosName);
			WriteUtil.SaveCosmos();
			Report("generatorDone");
		}

		/// <summary>
		/// Leaves a crashed ship on one body in CRASHED_SHIP_CHANCE and hides the trophies 240-255
		/// one each on random bodies (but 253, which a room aboard gives), where the player may
		/// work: not on the home planet nor in the Lintorian, Beeboop, Grog and sanctuary systems.
		/// </summary>
		private static void Treasures(int sanctuarySystem)
		{
			for (int i = 1; i < GameState.systemCount; i++)
			{
				foreach (Entity entity in GameState.systems[i].entities)
				{
					if (random.Next(GenerationConstant.CRASHED_SHIP_CHANCE) == 0 && i != sanctuarySystem && i != GameState.lintorianSystem && i != GameState.beeboopSystem && i != GameState.grogSystem)
					{
						PlaceOnSurface(entity, Constant.TILE_AIR_CRASHED_SHIP, 1);
					}
				}
			}

			for (int id = 240; id <= 255; id++)
			{
				for (int attempt = 0; attempt < GenerationConstant.MAX_COLLECTIBLE_TRIES && id != 253; attempt++)
				{
					int i = 1 + random.Next(GameState.systemCount - 1);
					Entity[] entities = GameState.systems[i].entities;

					if (entities.Length > 0 && i != sanctuarySystem && i != GameState.lintorianSystem && i != GameState.beeboopSystem && i != GameState.grogSystem
						&& PlaceOnSurface(entities[random.Next(entities.Length)], (byte)id, GenerationConstant.MAX_COLLECTIBLE_SUB_TRIES))
					{
						break;
					}
				}
			}
		}

		/// <summary>
		/// Puts the air tile on a free cell of ground of a body one lands on and works, trying at
		/// most the given number of random cells.
		/// </summary>
		private static bool PlaceOnSurface(Entity entity, byte tile, int tries)
		{
			for (int i = 0; i < tries && (entity.type >= 1 && entity.type <= 4 || entity.type == 12); i++)
			{
				int x = random.Next(entity.GetWidth());
				int z = random.Next(entity.GetEditableDepth());

				if (entity.GetGroundRaw(x, z) != Constant.TILE_GROUND_EMPTY && TileUtil.TileIsPassable(entity.GetAirRaw(x, z)))
				{
					entity.SetAirRaw(x, z, tile);
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Adds a line to the readout, keeping only the last MAX_GENERATOR_MESSAGES lines.
		/// </summary>
		private static void Report(string key, params object[] args)
		{
			string[] lines = GameState.cosmosReadout == null ? new string[0] : GameState.cosmosReadout.Split("<br/>");
			string readout = "";

			for (int i = Math.Max(0, lines.Length - GenerationConstant.MAX_GENERATOR_MESSAGES + 1); i < lines.Length; i++)
			{
				readout += lines[i] + "<br/>";
			}

			GameState.cosmosReadout = readout + ProgramState.language.GetText(key, args);
		}

		/*
		 * SYSTEMS
		 */

		private static int PickSystem(List<int> taken)
		{
			int index = random.Next(GameState.systemCount);

			while (taken.Contains(index))
			{
				index = random.Next(GameState.systemCount);
			}

			taken.Add(index);
			return index;
		}

		/// <summary>
		/// A name not used yet: a prefix and a suffix, and now and then a second suffix while the
		/// name stays short enough.
		/// </summary>
		private static string RandomSystemName(List<string> names)
		{
			string name = "";

			for (int attempt = 0; attempt < GenerationConstant.MAX_RANDOM_NAME_ATTEMPTS && (name.Length == 0 || names.Contains(name)); attempt++)
			{
				name = Pick(GenerationConstant.SYSTEM_NAME_PREFIXES) + Pick(GenerationConstant.SYSTEM_NAME_SUFFIXES);
				string suffix = Pick(GenerationConstant.SYSTEM_NAME_SUFFIXES);

				if (random.Next(GenerationConstant.RANDOM_SYSTEM_NAME_SUFFIXES) == 0 && name.Length + suffix.Length <= GenerationConstant.MAX_SYSTEM_NAME_LENGTH)
				{
					name += suffix;
				}
			}

			names.Add(name);
			return name;
		}

		/// <summary>
		/// A system type from the RANDOM_SYSTEM bands: wormhole 3, black hole 1, nebula 7, neutron
		/// star 4, a pair 17-52, or one star: a dwarf 9-11 or one of the main stars 12-16.
		/// </summary>
		private static byte RandomSystemType()
		{
			int roll = random.Next(100);

			if (roll < GenerationConstant.RANDOM_SYSTEM_WORMHOLE) { return Constant.SYSTEM_WORMHOLE; }
			if (roll < GenerationConstant.RANDOM_SYSTEM_BLACK_HOLE) { return Constant.SYSTEM_OPEN; }
			if (roll < GenerationConstant.RANDOM_SYSTEM_NEBULA) { return Constant.SYSTEM_NEBULA; }
			if (roll < GenerationConstant.RANDOM_SYSTEM_NEUTRON) { return 4; }
			if (roll < GenerationConstant.RANDOM_SYSTEM_BINARY) { return (byte)(17 + random.Next(36)); }
			if (random.Next(GenerationConstant.UNUSUAL_SYSTEM_CHANCE) == 0) { return (byte)(9 + random.Next(3)); }
			return (byte)(12 + random.Next(GenerationConstant.MAIN_SYSTEM_TYPES));
		}

		private static int RandomEntityCount(byte systemType)
		{
			switch (systemType)
			{
				case Constant.SYSTEM_OPEN: return Range(GenerationConstant.MIN_BLACK_HOLE_ENTITIES, GenerationConstant.MAX_BLACK_HOLE_ENTITIES);
				case Constant.SYSTEM_WORMHOLE: return Range(GenerationConstant.MIN_WORM_HOLE_ENTITIES, GenerationConstant.MAX_WORM_HOLE_ENTITIES);
				case Constant.SYSTEM_NEBULA: return Range(GenerationConstant.MIN_NEBULA_ENTITIES, GenerationConstant.MAX_NEBULA_ENTITIES);
				case 4:
				case Constant.SYSTEM_TYPE_ANCIENT: return Range(GenerationConstant.MIN_NEUTRON_ENTITIES, GenerationConstant.MAX_NEUTRON_ENTITIES);
				case 9:
				case 10:
				case 11: return Range(GenerationConstant.MIN_DWARF_SUN_ENTITIES, GenerationConstant.MAX_DWARF_SUN_ENTITIES);
				default: return systemType >= 17 ? Range(GenerationConstant.MIN_BINARY_ENTITIES, GenerationConstant.MAX_BINARY_ENTITIES) : Range(GenerationConstant.MIN_SUN_ENTITIES, GenerationConstant.MAX_SUN_ENTITIES);
			}
		}

		/*
		 * SHIPS
		 */

		/// <summary>
		/// Each ship starts at a body and calls at two or three more, each in the system it is in or
		/// a linked one, then starts its round again. They stay quiet about failed orders.
		/// </summary>
		private static void GenerateShips(int count)
		{
			GameState.ships = new Ship[Constant.MAX_SHIPS];
			GameState.shipCount = count;

			for (int i = 0; i < count; i++)
			{
				int at = random.Next(GameState.systemCount);

				while (GameState.systems[at].entities.Length == 0)
				{
					at = random.Next(GameState.systemCount);
				}

				int faction = GenerationConstant.SHIP_FACTIONS[random.Next(GenerationConstant.SHIP_FACTIONS.Length)];
				byte species = faction == Faction.CATTO ? (byte)1 : faction == Faction.DOGGO ? (byte)7 : faction == Faction.LINTORIAN ? (byte)2 : faction == Faction.PIRATE ? (byte)3 : (byte)4;
				Ship ship = new Ship(Pick(GenerationConstant.VESSEL_TITLES) + LanguageUtil.GenerateUnknownName(), faction, species, (short)(1 + random.Next(15)), GameState.systems[at].x, GameState.systems[at].z, 0, 0, 0, 0, true);
				ship.warnings = false;
				int stops = 3 + random.Next(2);

				for (int stop = 0; stop < stops; stop++)
				{
					System system = GameState.systems[at];
					int entityIndex = random.Next(system.entities.Length);
					Entity entity = system.entities[entityIndex];
					ship.AddOrder(at, entityIndex, random.Next(entity.GetEditableWidth()), random.Next(entity.GetEditableDepth()), 0);

					int[] links = { system.n, system.s, system.e, system.w };
					int next = links[random.Next(links.Length)];

					if (next != -1 && GameState.systems[next].entities.Length > 0)
					{
						at = next;
					}
				}

				GameState.ships[i] = ship;
			}
		}

		/*
		 * BODIES
		 */

		/// <summary>
		/// A body from the RANDOM_ENTITY bands. Rocks and material are both debris fields, and a
		/// ship is a space creature.
		/// </summary>
		private static Entity RandomEntity()
		{
			int roll = random.Next(100);

			if (roll < GenerationConstant.RANDOM_ENTITY_MATERIAL)
			{
				Entity rocks = NewBody(RandomBodyName(), Constant.ENTITY_ROCK, 0, Range(GenerationConstant.MIN_ROCKS_DISTANCE, GenerationConstant.MAX_ROCKS_DISTANCE));
				GenerateRocksMap(rocks);
				return rocks;
			}

			if (roll < GenerationConstant.RANDOM_ENTITY_MOON)
			{
				Entity moon = NewBody(RandomBodyName(), Constant.ENTITY_MOON, (byte)random.Next(GenerationConstant.MAX_PLANET_COLOURS), Range(GenerationConstant.MIN_MOON_DISTANCE, GenerationConstant.MAX_MOON_DISTANCE));
				Fill(moon, Constant.TILE_GROUND_CLEARED);
				Deposits(moon, GenerationConstant.MOON_MINERAL_COUNT, GenerationConstant.MOON_MINERAL_ITERATIONS, GenerationConstant.MOON_MINERAL_ABUNDANCE);
				return moon;
			}

			if (roll < GenerationConstant.RANDOM_ENTITY_COMET)
			{
				Entity comet = NewBody(RandomBodyName(), Constant.ENTITY_COMET, (byte)random.Next(GenerationConstant.MAX_PLANET_COLOURS), Range(GenerationConstant.MIN_COMET_DISTANCE, GenerationConstant.MAX_COMET_DISTANCE));
				Fill(comet, Constant.TILE_GROUND_CLEARED);
				Deposits(comet, GenerationConstant.COMET_MINERAL_COUNT, GenerationConstant.COMET_MINERAL_ITERATIONS, GenerationConstant.COMET_MINERAL_ABUNDANCE);

				for (int x = 0; x < comet.GetWidth(); x++)
				{
					for (int z = 0; z < comet.GetEditableDepth(); z++)
					{
						if (random.Next(GenerationConstant.COMET_ICE_CHANCE) == 0) { comet.SetAirRaw(x, z, TILE_AIR_ICE); }
					}
				}

				return comet;
			}

			if (roll < GenerationConstant.RANDOM_ENTITY_PLANET)
			{
				return Planet(RandomBodyName(), Range(GenerationConstant.MIN_PLANET_DISTANCE, GenerationConstant.MAX_PLANET_DISTANCE), GenerationConstant.PLANET_MINERAL_COUNT,
					random.Next(GenerationConstant.ATMOSPHERE_CHANCE) == 0, random.Next(GenerationConstant.CIVILISATION_CHANCE) == 0);
			}

			if (roll < GenerationConstant.RANDOM_ENTITY_GAS_GIANT)
			{
				// A gas giant's ground is gas (0) but for the floating deposits.
				Entity gasGiant = NewBody(RandomBodyName(), Constant.ENTITY_GAS_GIANT, (byte)random.Next(GenerationConstant.MAX_GAS_GIANT_COLOURS), Range(GenerationConstant.MIN_PLANET_DISTANCE, GenerationConstant.MAX_PLANET_DISTANCE));
				Deposits(gasGiant, GenerationConstant.GAS_GIANT_MINERAL_COUNT, GenerationConstant.GAS_GIANT_MINERAL_ITERATIONS, GenerationConstant.GAS_GIANT_MINERAL_ABUNDANCE);
				Clouds(gasGiant, GenerationConstant.RANDOM_GAS_GIANT_CLOUD_SEEDS);
				return gasGiant;
			}

			if (roll < GenerationConstant.RANDOM_ENTITY_SHIP)
			{
				int distance = Range(GenerationConstant.MIN_ENTITY_DISTANCE, GenerationConstant.MAX_ENTITY_DISTANCE);
				int angle = random.Next(GenerationConstant.ANGLE_NOTCHES) * GenerationConstant.ANGLE_NOTCH_SIZE;

				return random.Next(2) == 0
					? new Entity(LanguageUtil.GenerateUnknownName(), Constant.ENTITY_GUTTELUS, 0, distance, angle, true, 3, GenerationConstant.WORM_MAX_TOOTH_COUNT, GenerationConstant.WORM_SKIN_STRENGTH)
					: new Entity(LanguageUtil.GenerateUnknownName(), Constant.ENTITY_DRENGELUS, 0, distance, angle, false, 20, GenerationConstant.WHALE_CARAPACE_STRENGTH, GenerationConstant.WHALE_AGE);
			}

			return Station(ProgramState.language.GetText("stationName", RandomBodyName()), Range(GenerationConstant.MIN_STATION_DISTANCE, GenerationConstant.MAX_STATION_DISTANCE), random.Next(PIRATE_PORT_CHANCE) == 0);
		}

		/// <summary>
		/// A body at a random angle. On a round body the player starts mid-map: body position 0 is
		/// the first column of the far side, so the near side's middle is minus half its width.
		/// </summary>
		private static Entity NewBody(string name, byte type, byte subType, int distance)
		{
			Entity entity = new Entity(name, type, subType, distance, random.Next(GenerationConstant.ANGLE_NOTCHES) * GenerationConstant.ANGLE_NOTCH_SIZE, 0);

			if (entity.CanFlip())
			{
				entity.lastPlayerX = -entity.GetEditableWidth() / 2;
			}

			return entity;
		}

		/// <summary>
		/// Rocky ground, or on a water world water with islands, with mineral deposits and icy poles.
		/// A civilised planet has cities of yards. An atmosphere brings grass, forest, oxorine air and
		/// clouds.
		/// </summary>
		private static Entity Planet(string name, int distance, int mineralKinds, bool atmosphere, bool civilised)
		{
			Entity planet = NewBody(name, Constant.ENTITY_PLANET, (byte)random.Next(GenerationConstant.MAX_PLANET_COLOURS), distance);
			bool waterWorld = random.Next(GenerationConstant.WATERWORLD_MOD) == 0;
			int width = planet.GetWidth();
			int depth = planet.GetEditableDepth();

			Fill(planet, waterWorld ? TILE_GROUND_WATER : Constant.TILE_GROUND_CLEARED_ROCKY);

			if (waterWorld)
			{
				int lands = Range(GenerationConstant.MIN_WATER_WORLD_LANDS, GenerationConstant.MAX_WATER_WORLD_LANDS);

				for (int i = 0; i < lands; i++)
				{
					Blob(planet, random.Next(width), random.Next(depth), Range(GenerationConstant.MIN_LAND_BLOB_RADIUS, GenerationConstant.MAX_LAND_BLOB_RADIUS), Constant.TILE_GROUND_CLEARED_ROCKY);
				}
			}

			Deposits(planet, mineralKinds, GenerationConstant.PLANET_MINERAL_ITERATIONS, waterWorld ? GenerationConstant.WATER_WORLD_PLANET_MINERAL_ABUNDANCE : GenerationConstant.BARREN_PLANET_MINERAL_ABUNDANCE);

			int iceRows = depth / GenerationConstant.ICE_CAP_DIVISOR;

			for (int x = 0; x < width; x++)
			{
				for (int z = 0; z < depth; z++)
				{
					if ((z < iceRows || z >= depth - iceRows) && random.Next(GenerationConstant.NEAR_POLE_ICE_CHANCE) == 0)
					{
						planet.SetAirRaw(x, z, TILE_AIR_ICE);
					}
				}
			}

			if (civilised)
			{
				int cities = Range(GenerationConstant.PLANET_MIN_CITY_COUNT, GenerationConstant.PLANET_CITY_COUNT);

				for (int i = 0; i < cities; i++)
				{
					int cityX = random.Next(width);
					int cityZ = random.Next(depth);
					Blob(planet, cityX, cityZ, 2, Constant.TILE_GROUND_YARD);
					// Each city sells petroop at a pump in its middle.
					planet.SetGround(cityX, cityZ, TILE_GROUND_FUEL_PUMP);

					for (int x = cityX - 4; x <= cityX + 4; x++)
					{
						for (int z = cityZ - 2; z <= cityZ + 2; z++)
						{
							if (planet.GetGround(x, z) == Constant.TILE_GROUND_YARD && random.Next(100) < GenerationConstant.PLANET_CITY_YARD_CHANCE)
							{
								planet.SetAir(x, z, Pick(GenerationConstant.RANDOM_YARD_CONTENTS));
							}
						}
					}
				}
			}

			if (atmosphere)
			{
				for (int x = 0; x < width; x++)
				{
					for (int z = 0; z < depth; z++)
					{
						if (planet.GetGroundRaw(x, z) == Constant.TILE_GROUND_CLEARED_ROCKY)
						{
							if (random.Next(GenerationConstant.GRASS_CHANCE) == 0) { planet.SetGroundRaw(x, z, TILE_GROUND_GRASS); }
							else if (random.Next(GenerationConstant.TREE_CHANCE) == 0) { planet.SetGroundRaw(x, z, TILE_GROUND_FOREST); }
						}

						if (planet.GetAirRaw(x, z) == Constant.TILE_AIR_EMPTY)
						{
							planet.SetAirRaw(x, z, Constant.TILE_AIR_OXORINE);
						}
					}
				}

				planet.UpdateClearTile();
				Clouds(planet, GenerationConstant.RANDOM_PLANET_CLOUD_SEEDS);
			}

			return planet;
		}

		/// <summary>
		/// A deck of cleared ground round the landing point (the middle) and a yard below it where
		/// ships beam cargo down.
		/// </summary>
		private static Entity Station(string name, int distance, bool piratePort)
		{
			Entity station = NewBody(name, Constant.ENTITY_BIG_TYPE_SPACESTATION, piratePort ? Constant.ENTITY_SUB_TYPE_PIRATE_PORT : (byte)0, distance);

			for (int x = 16; x < 48; x++)
			{
				for (int z = 8; z < 24; z++)
				{
					station.SetGroundRaw(x, z, z >= 19 && x < 28 ? Constant.TILE_GROUND_YARD : Constant.TILE_GROUND_CLEARED);
				}
			}

			return station;
		}

		/// <summary>
		/// The sanctuary: a debris field of rocks laid in rings round its centre, worn away here and
		/// there, with the five grey orbs about the ancient portal at the centre.
		/// </summary>
		private static Entity Sanctuary()
		{
			Entity sanctuary = NewBody(RandomBodyName(), Constant.ENTITY_ROCK, 0, Range(GenerationConstant.MIN_ROCKS_DISTANCE, GenerationConstant.MAX_ROCKS_DISTANCE));

			for (int x = 0; x < sanctuary.GetWidth(); x++)
			{
				for (int z = 0; z < sanctuary.GetEditableDepth(); z++)
				{
					float dx = (x - GenerationConstant.SANCTUARY_CENTRE_X) / 2f;
					float dz = z - GenerationConstant.SANCTUARY_CENTRE_Z;
					int ring = (int)MathF.Sqrt(dx * dx + dz * dz);

					if (ring < GenerationConstant.SANCTUARY_ROCK_MOD_OFFSET)
					{
						sanctuary.SetGroundRaw(x, z, Constant.TILE_GROUND_CLEARED);
					}
					else if (ring % GenerationConstant.SANCTUARY_ROCK_MOD_OFFSET == 0 && random.Next(100) >= GenerationConstant.SANCTUARY_ROCK_CHANCE)
					{
						sanctuary.SetGroundRaw(x, z, Constant.TILE_GROUND_CLEARED_ROCKY);
					}
				}
			}

			sanctuary.SetAirRaw(GenerationConstant.TOP_ORB_X, GenerationConstant.TOP_ORB_Z, TILE_AIR_GREY_ORB);
			sanctuary.SetAirRaw(GenerationConstant.LEFT_ORB_X, GenerationConstant.LEFT_ORB_Z, TILE_AIR_GREY_ORB);
			sanctuary.SetAirRaw(GenerationConstant.RIGHT_ORB_X, GenerationConstant.RIGHT_ORB_Z, TILE_AIR_GREY_ORB);
			sanctuary.SetAirRaw(GenerationConstant.BOTTOM_LEFT_ORB_X, GenerationConstant.BOTTOM_LEFT_ORB_Z, TILE_AIR_GREY_ORB);
			sanctuary.SetAirRaw(GenerationConstant.BOTTOM_RIGHT_ORB_X, GenerationConstant.BOTTOM_RIGHT_ORB_Z, TILE_AIR_GREY_ORB);
			sanctuary.SetAirRaw(GenerationConstant.SANCTUARY_CENTRE_X, GenerationConstant.SANCTUARY_CENTRE_Z, TILE_AIR_ANCIENT_PORTAL);
			return sanctuary;
		}

		/// <summary>
		/// A built energy funnel centred on (x, z), as BodyProcessor builds one: a 5 by 5 site of
		/// cleared rocky ground under machine frame, the funnel in the middle.
		/// </summary>
		private static void EnergyFunnel(Entity entity, int x, int z)
		{
			for (int siteX = x - 2; siteX <= x + 2; siteX++)
			{
				for (int siteZ = z - 2; siteZ <= z + 2; siteZ++)
				{
					entity.SetGround(siteX, siteZ, Constant.TILE_GROUND_CLEARED_ROCKY);
					entity.SetAir(siteX, siteZ, Constant.TILE_AIR_SUPER_STRUCTURE);
				}
			}

			entity.SetAir(x, z, TILE_AIR_ENERGY_FUNNEL);
		}

		/// <summary>
		/// Fills a fresh debris field (64 by 32): ROCKS_SPLOT_COUNT round patches of rocky ground in
		/// space. Each cell rolls the tile selector: low rolls are ice, the next band one of the
		/// field's ROCKS_MINERAL_COUNT minerals.
		/// </summary>
		public static void GenerateRocksMap(Entity entity)
		{
			byte[] minerals = new byte[GenerationConstant.ROCKS_MINERAL_COUNT];

			for (int i = 0; i < minerals.Length; i++)
			{
				minerals[i] = Pick(MINERALS);
			}

			for (int splot = 0; splot < GenerationConstant.ROCKS_SPLOT_COUNT; splot++)
			{
				int centreX = random.Next(entity.GetWidth());
				int centreZ = random.Next(entity.GetEditableDepth());
				int radius = 1 + random.Next(GenerationConstant.ROCKS_SPLOT_MAX_RADIUS);

				for (int dz = -radius; dz <= radius; dz++)
				{
					for (int dx = -radius * 2; dx <= radius * 2; dx++)
					{
						if (dx * dx + 4 * dz * dz <= 4 * radius * radius)
						{
							int selector = random.Next(GenerationConstant.ROCKS_TILE_SELECTOR_MAX);
							bool mineral = selector >= GenerationConstant.ROCKS_ICE_THRESHOLD && selector < GenerationConstant.ROCKS_MINERAL_THRESHOLD;
							entity.SetGround(centreX + dx, centreZ + dz, mineral ? Pick(minerals) : Constant.TILE_GROUND_CLEARED_ROCKY);
							entity.SetAir(centreX + dx, centreZ + dz, selector < GenerationConstant.ROCKS_ICE_THRESHOLD ? TILE_AIR_ICE : Constant.TILE_AIR_EMPTY);
						}
					}
				}
			}
		}

		/*
		 * MAP HELPERS
		 */

		private static void Fill(Entity entity, byte ground)
		{
			for (int x = 0; x < entity.GetWidth(); x++)
			{
				for (int z = 0; z < entity.GetEditableDepth(); z++)
				{
					entity.SetGroundRaw(x, z, ground);
				}
			}
		}

		/// <summary>
		/// A round patch of ground, twice as wide as deep so that it looks round on screen.
		/// </summary>
		private static void Blob(Entity entity, int centreX, int centreZ, int radius, byte ground)
		{
			for (int dz = -radius; dz <= radius; dz++)
			{
				for (int dx = -radius * 2; dx <= radius * 2; dx++)
				{
					if (dx * dx + 4 * dz * dz <= 4 * radius * radius)
					{
						entity.SetGround(centreX + dx, centreZ + dz, ground);
					}
				}
			}
		}

		/// <summary>
		/// kinds minerals, each in count deposits: a wandering trail of abundance cells.
		/// </summary>
		private static void Deposits(Entity entity, int kinds, int count, int abundance)
		{
			for (int kind = 0; kind < kinds; kind++)
			{
				byte mineral = Pick(MINERALS);

				for (int deposit = 0; deposit < count; deposit++)
				{
					int x = random.Next(entity.GetWidth());
					int z = random.Next(entity.GetEditableDepth());

					for (int cell = 0; cell < abundance; cell++)
					{
						entity.SetGround(x, z, mineral);
						x += random.Next(3) - 1;
						z += random.Next(3) - 1;
					}
				}
			}
		}

		private static void Clouds(Entity entity, int seeds)
		{
			for (int i = 0; i < seeds; i++)
			{
				entity.SetSkyRaw(random.Next(entity.GetWidth()), random.Next(entity.GetEditableDepth()), TILE_SKY_CLOUD);
			}
		}

		private static string RandomBodyName()
		{
			return Pick(GenerationConstant.PLANET_NAME_PREFIXES) + Pick(GenerationConstant.PLANET_NAME_SUFFIXES);
		}

		private static int Range(int min, int max)
		{
			return random.Next(min, max + 1);
		}

		private static string Pick(string[] choices)
		{
			return choices[random.Next(choices.Length)];
		}

		private static byte Pick(byte[] choices)
		{
			return choices[random.Next(choices.Length)];
		}
	}
}
