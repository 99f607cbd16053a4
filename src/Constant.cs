using System.Collections.Generic;

namespace Game
{
	/// <summary>
	/// Fixed ids, sizes and data tables shared by the game's processors and renderers.
	/// </summary>
	static class Constant
	{
		/*
		 * OPTIONS
		 * Each platform's list of the options screen, in the order shown. Only Windows has a beep
		 * with a frequency, only a terminal can be refreshed, and only Unity plays music.
		 */
		public static readonly string[] UNITY_OPTIONS = { "language", "autosave", "obfuscateSave", "transitionCinematicsMode", "uiAnimation", "drawBackgroundEntities", "musicMode", "neutralInterfaceColour", "actionInterfaceColour", "highlightCharacterMode" };
		public static readonly string[] WINDOWS_OPTIONS = { "language", "autosave", "obfuscateSave", "transitionCinematicsMode", "uiAnimation", "drawBackgroundEntities", "interfaceBeep", "neutralInterfaceColour", "actionInterfaceColour", "highlightCharacterMode" };
		public static readonly string[] LINUX_OPTIONS = { "language", "autosave", "obfuscateSave", "transitionCinematicsMode", "uiAnimation", "drawBackgroundEntities", "linuxWindowRefresh", "neutralInterfaceColour", "actionInterfaceColour", "highlightCharacterMode" };

		/// <summary>
		/// The most machines that the active-tile list holds across the cosmos.
		/// </summary>
		public const int MAX_ACTIVE_TILES = 4096;

		/*
		 * TILE IDS
		 * The ground, air and sky layers share one numbering. 0 is "nothing" in every layer, so
		 * cells outside a body's map read as empty.
		 */
		public const byte TILE_AIR_EMPTY = 0;
		/// <summary>
		/// The air of an oxygenated body: its clear tile once enough of the ground is covered.
		/// </summary>
		public const byte TILE_AIR_OXORINE = 15;
		public const byte TILE_AIR_POLLUTION = 17;
		public const byte TILE_AIR_ANIMAL = 97;
		public const byte TILE_GROUND_YARD = 109;
		/// <summary>
		/// Covers the cells of a finished super structure, whose picture is drawn from its centre.
		/// </summary>
		public const byte TILE_AIR_SUPER_STRUCTURE = 218;
		/// <summary>
		/// The plan marker, PLAN_BUILD_TEMPLATE's tile. The info panel shows the ground under it.
		/// </summary>
		public const byte TILE_AIR_MESSAGE = 239;

		/*
		 * BODY MAPS
		 */
		/// <summary>
		/// The largest body map: a planet, whose two sides of 128 columns sit side by side, 64 rows
		/// deep. The flood-fill map is this size so it fits every body.
		/// </summary>
		public const int MAX_ENTITY_WIDTH = 256;
		public const int MAX_ENTITY_DEPTH = 64;
		/// <summary>
		/// The share of ground cells (in percent) whose air must be oxorine before the body counts as
		/// having an atmosphere. It stays below 100 because buildings cover some of the ground.
		/// </summary>
		public const int ATMOSPHERE_OXORINE_PERCENTAGE = 75;

		/*
		 * DRAWING
		 */
		/// <summary>
		/// Keyed by entity type: 1 rocks, 2 moon, 3 planet, 4 gas giant, 5 station, 6 star-port
		/// planet, 7 star port, 8 guttelus, 9 drengelus, 10 beacon, 11 slime, 12 comet.
		/// </summary>
		public static readonly Dictionary<short, char> ENTITY_CHARACTERS = new Dictionary<short, char>
		{
			{ 1, '∴' }, { 2, 'o' }, { 3, 'O' }, { 4, '◎' }, { 5, '#' }, { 6, '◙' },
			{ 7, '■' }, { 8, '~' }, { 9, '§' }, { 10, '¡' }, { 11, '≈' }, { 12, '*' }
		};
		public static readonly short[] RANDOM_ROCK_COLOURS = { 8, 7, 6, 8, 15, 7, 6 };
		public static readonly char[] RANDOM_ROCK_CHARACTERS = { '∙', '°', '•', '·', '*', '○', '∙' };
		/// <summary>
		/// No file holds the logo's art, so this is a blank placeholder of its size.
		/// </summary>
		public static readonly bool[,] RD_LOGO = new bool[7, 14];
		/// <summary>
		/// The glyph and colours of each tile id, and of the gravity particle types 256-261 (dust
		/// 256 and 257, the pulsar beam 259). A back colour of -1 keeps the cell's background:
		/// the ground's under an air tile, the soil's under a ground tile. Machines are white on
		/// their own colour when on and grey on dark grey when off; ids without a tile show '?'.
		/// </summary>
		public static readonly char[] AIR_CHARACTERS = (
			" ≈•••••••∙•░•••°¤░●○*◘☻*≡???????" + // 0-31
			"▪▬▬▬▬■▬▬□▬▪▬▪▬Θ%????????????????" + // 32-63
			"▬▬◙???????????????????Θ§▲▼╤Ω◘▓♦?" + // 64-95
			"?ö ·\"♣o#?▼╤Ω◘+⌂╪▲§,♠♠Θ¡♣♣∩∪ΨΦ?¶%" + // 96-127
			"▪■═□▓≡§:o|ƒ~!U∙☼♦¤@▲▲▲≠→⌐»,∫∫???" + // 128-159
			"????????????????????????????????" + // 160-191
			",v??=░▒??°?°×#●??&?◘◊●▲♣▼▼┼0∪xx▲" + // 192-223
			"????????????☻●*+♦♦♦♦♦♦♦♦♦♦♦♦♦♦♦♦" + // 224-255
			"·∙·•··").ToCharArray(); // 256-261
		public static readonly short[] AIR_FRONT_COLOURS =
		{
			15, 15, 4, 2, 6, 8, 0, 3, 15, 14, 10, 0, 7, 14, 9, 11, 13, 8, 13, 10, 14, 14, 12, 11, 9, 13, 13, 13, 13, 13, 13, 13, // 0-31
			9, 8, 11, 7, 5, 0, 6, 15, 11, 10, 0, 3, 14, 9, 11, 8, 13, 13, 13, 13, 13, 13, 13, 13, 13, 13, 13, 13, 13, 13, 13, 13, // 32-63
			6, 7, 12, 13, 13, 13, 13, 13, 13, 13, 13, 13, 13, 13, 13, 13, 13, 13, 13, 13, 13, 13, 7, 7, 7, 7, 7, 7, 7, 15, 11, 13, // 64-95
			13, 15, 8, 8, 10, 10, 11, 8, 13, 15, 15, 15, 15, 8, 15, 15, 15, 15, 10, 10, 13, 15, 6, 6, 14, 15, 10, 10, 15, 13, 14, 2, // 96-127
			10, 8, 7, 15, 8, 8, 6, 15, 11, 10, 12, 7, 10, 12, 13, 6, 13, 11, 13, 12, 9, 10, 14, 12, 14, 11, 10, 10, 14, 13, 13, 13, // 128-159
			13, 13, 13, 13, 13, 13, 13, 13, 13, 13, 13, 13, 13, 13, 13, 13, 13, 13, 13, 13, 13, 13, 13, 13, 13, 13, 13, 13, 13, 13, 13, 13, // 160-191
			14, 15, 13, 13, 14, 15, 15, 13, 13, 15, 13, 8, 14, 6, 7, 13, 13, 8, 13, 13, 13, 11, 14, 10, 7, 9, 8, 15, 7, 12, 8, 8, // 192-223
			13, 13, 13, 13, 13, 13, 13, 13, 13, 13, 13, 13, 10, 12, 13, 14, 14, 14, 14, 14, 14, 14, 14, 14, 14, 14, 14, 14, 14, 14, 14, 14, // 224-255
			8, 7, 6, 11, 12, 14 // 256-261
		};
		public static readonly short[] AIR_BACK_COLOURS =
		{
			-1, 9, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, // 0-31
			-1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, // 32-63
			-1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, 8, 8, 8, 8, 8, 8, 8, 11, -1, -1, // 64-95
			-1, -1, -1, -1, 2, 2, 9, -1, -1, 6, 3, 4, 1, 7, 2, 1, 12, 2, -1, -1, -1, 5, -1, -1, -1, 6, -1, -1, 3, -1, 8, -1, // 96-127
			-1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, // 128-159
			-1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, // 160-191
			2, -1, -1, -1, 6, -1, -1, -1, -1, -1, -1, -1, -1, 14, -1, -1, -1, -1, -1, 0, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, // 192-223
			-1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, // 224-255
			-1, -1, -1, -1, -1, -1 // 256-261
		};

		/// <summary>
		/// Sky glyphs: birds (193), clouds (197 and the dense 198), steam (201) and smoke (203).
		/// </summary>
		public static readonly char[] SKY_CHARACTERS = (new string(' ', 193) + "v   ░▒  ° °" + new string(' ', 52)).ToCharArray();
		/// <summary>
		/// Keyed by system type (the centre): none, rock field, wormholes, small suns, nebula, suns
		/// 8-16, and the pairs 17-52.
		/// </summary>
		public static readonly Dictionary<short, char> CENTRE_CHARACTERS = new Dictionary<short, char>
		{
			{ 0, '·' }, { 1, '∴' }, { 2, '@' }, { 3, '@' }, { 4, '*' }, { 5, '*' }, { 6, '*' }, { 7, '░' }, { 8, '☼' }, { 9, '☼' }, { 10, '☼' }, { 11, '☼' },
			{ 12, '☼' }, { 13, '☼' }, { 14, '☼' }, { 15, '☼' }, { 16, '☼' }, { 17, '∞' }, { 18, '∞' }, { 19, '∞' }, { 20, '∞' }, { 21, '∞' }, { 22, '∞' }, { 23, '∞' },
			{ 24, '∞' }, { 25, '∞' }, { 26, '∞' }, { 27, '∞' }, { 28, '∞' }, { 29, '∞' }, { 30, '∞' }, { 31, '∞' }, { 32, '∞' }, { 33, '∞' }, { 34, '∞' }, { 35, '∞' },
			{ 36, '∞' }, { 37, '∞' }, { 38, '∞' }, { 39, '∞' }, { 40, '∞' }, { 41, '∞' }, { 42, '∞' }, { 43, '∞' }, { 44, '∞' }, { 45, '∞' }, { 46, '∞' }, { 47, '∞' },
			{ 48, '∞' }, { 49, '∞' }, { 50, '∞' }, { 51, '∞' }, { 52, '∞' }
		};
		/// <summary>
		/// The colours of the flags a player plants on systems and bodies, indexed by flag; 0 is no
		/// flag.
		/// </summary>
		public static readonly short[] FLAG_COLOURS = { 0, 12, 14, 10, 11, 13, 15 };
		/// <summary>
		/// The colours of a firework's burst, one picked at random.
		/// </summary>
		public static readonly short[] FIREWORK_COLOURS = { 12, 14, 10, 11, 13, 9, 15 };
		/// <summary>
		/// The colours of the factions, indexed by faction: ships' (Faction: 0 neutral, 1 catto, 2
		/// doggo, 3 Lintorian, 4 the player's fleet, 5 pirates) and the ratings' (SCIENCE,
		/// TOURISM, PRODUCTION), which share the ids 0-2.
		/// </summary>
		public static readonly short[] FACTION_COLOURS = { 11, 13, 14, 10, 9, 12 };
		/// <summary>
		/// A body's three ratings, as ModifyEntityRating and a job's WorkType.Faction number them.
		/// </summary>
		public const int SCIENCE = 0, TOURISM = 1, PRODUCTION = 2;
		/// <summary>
		/// The pictures of buildings for the build menu, keyed by tile. No art exists, so it is
		/// empty and the menu falls back to the item images.
		/// </summary>
		public static readonly Dictionary<byte, short[,]> BUILDING_IMAGES = new Dictionary<byte, short[,]>();

		/*
		 * SYSTEMS
		 */
		/// <summary>
		/// What a system centre becomes when an energy funnel drains it, indexed by system type.
		/// A single star dims one step (9-16 to the one below, the small suns 4-6 to the dark star
		/// 8, and 8 burns out to the rock field 1). In a pair (17-52) the brighter star dims in the
		/// same way. Centres without a star stay as they are.
		/// </summary>
		public static readonly byte[] SYSTEM_CENTRE_DECAY_RESULT =
		{
			0, 1, 2, 3, 8, 8, 8, 7, 1, 8, 9, 10, 11, 12, 13, 14, 15,
			17, 17, 18, 19, 20, 21, 22, 23,
			18, 25, 26, 27, 28, 29, 30,
			26, 32, 33, 34, 35, 36,
			33, 38, 39, 40, 41,
			39, 43, 44, 45,
			44, 47, 48,
			48, 50,
			51
		};
		/// <summary>
		/// The half height of the ellipse (twice as wide) on which the ship circles a system's
		/// centre, indexed by system type: just outside the centre as DrawCentre draws it, and for
		/// a pair (17-52) outside both stars as they circle each other.
		/// </summary>
		public static readonly byte[] SYSTEM_ORBIT_SIZES =
		{
			4, 12, 12, 12, 4, 4, 4, 12, 6, 6, 6, 6, 8, 9, 10, 13, 12,
			32, 32, 32, 32, 32, 32, 32, 32,
			13, 13, 13, 13, 19, 22, 25,
			13, 13, 13, 19, 22, 25,
			13, 13, 19, 22, 25,
			13, 19, 22, 25,
			19, 22, 25,
			22, 25,
			25
		};
		/// <summary>
		/// System types (centres) named by the code: the unlit open field, the red wormhole that
		/// wormholes lead between, and the nebula. An ancient system (a small sun) holds the
		/// sanctuary's portal and becomes ruined (another small sun) once the portal is used.
		/// </summary>
		public const byte SYSTEM_OPEN = 1, SYSTEM_WORMHOLE = 3, SYSTEM_NEBULA = 7, SYSTEM_TYPE_ANCIENT = 5, SYSTEM_TYPE_RUINED = 6;
		/// <summary>
		/// The player's home: system 0 and its body 0, the home planet.
		/// </summary>
		public const int HOME_SYSTEM = 0, HOME_ENTITY = 0;
		/// <summary>
		/// The cosmos is a square grid of systems this many a side, each linked to its neighbours.
		/// </summary>
		public const int COSMOS_GRID_SIZE = 10;
		/// <summary>
		/// The slots of GameState.ships (the generated ships, then the fleet the player builds) and
		/// of GameState.signs.
		/// </summary>
		public const int MAX_SHIPS = 256, MAX_SIGNS = 64;

		/*
		 * ENTITIES
		 * Entity types, as ENTITY_CHARACTERS lists them. ENTITY_NOTHING is also the empty cargo.
		 */
		public const byte ENTITY_NOTHING = 0, ENTITY_ROCK = 1, ENTITY_MOON = 2, ENTITY_PLANET = 3, ENTITY_GAS_GIANT = 4, ENTITY_BIG_TYPE_SPACESTATION = 7, ENTITY_GUTTELUS = 8, ENTITY_DRENGELUS = 9, ENTITY_COMET = 12;
		/// <summary>
		/// A station's subType: 1 marks a pirate port, 0 an ordinary one.
		/// </summary>
		public const byte ENTITY_SUB_TYPE_PIRATE_PORT = 1;
		public const byte TILE_GROUND_CLEARED = 98, TILE_GROUND_CLEARED_ROCKY = 99;

		/*
		 * ROOMS
		 * GameState.room: the screen shown inside the ship or a station. IN_INTERIOR is the
		 * corridor itself; 2 is not used.
		 */
		public const byte DATABASE = 0, BAR = 1, PARTS_SHOP = 3, ADDONS_SHOP = 4, IN_INTERIOR = 5, SCRAP_SHOP = 6, ROCK_BLASTER = 7, PIRATE_HIDEOUT = 8, SPACE_JACK = 9;
		public const byte BANK = 10, MAZE_BASE = 11, ADMINISTRATION = 12, BRIDGE = 13, CARGO_BAY = 14, ENGINEERING = 15, CREW_QUARTERS = 16, READYROOM = 17;
		/// <summary>
		/// The 3D interior (InteriorMap): colours by texture id (0 none, 1 window, 2 ship, 3 station,
		/// 4 console, 5 door, 6 hidden panel) and minimap glyphs by wall type.
		/// </summary>
		public static readonly short[] TEXTURE_3D_FRONT_COLOURS = { -1, 9, 7, 3, 11, 14, 13 };
		public static readonly short[] TEXTURE_3D_BACK_COLOURS = { -1, -1, -1, -1, -1, -1, -1 };
		public static readonly char[] GEOM_3D_CHARACTERS = { '·', '█', '▒', '▬', '■', '/', '\\', '▄', '¤', ' ', ' ', '≡' };
		/// <summary>
		/// An inventory slot's item id when it holds nothing.
		/// </summary>
		public const short OBJECT_NOTHING = 0;
		/// <summary>
		/// The shops' menus, by room (GameUtil.GetCurrentMenuFromRoom); a price of -1 means the
		/// shop won't buy or sell the item. The parts shop sells what the build menu costs.
		/// </summary>
		public static readonly ShopItem[] BAR_MENU = { new ShopItem(18, 40, 20), new ShopItem(32, 25, 10), new ShopItem(46, 60, 30), new ShopItem(128, 80, 40) };
		public static readonly ShopItem[] PARTS_SHOP_MENU =
		{
			new ShopItem(129, 60, 30), new ShopItem(130, 90, 45), new ShopItem(131, 80, 40), new ShopItem(134, 50, 25), new ShopItem(135, 120, 60),
			new ShopItem(143, 70, 35), new ShopItem(40, 40, 20), new ShopItem(32, 25, 10), new ShopItem(97, 150, 75)
		};
		public static readonly ShopItem[] ADDONS_SHOP_MENU =
		{
			new ShopItem(145, 3000, 1500), new ShopItem(146, 9000, 4500), new ShopItem(147, 500, 250), new ShopItem(148, 500, 250), new ShopItem(149, 500, 250),
			new ShopItem(150, 2500, 1250), new ShopItem(151, 4000, 2000), new ShopItem(152, 3500, 1750), new ShopItem(153, 6000, 3000)
		};
		public static readonly ShopItem[] SCRAP_SHOP_MENU =
		{
			new ShopItem(47, 30, 15), new ShopItem(33, -1, 20), new ShopItem(35, -1, 25), new ShopItem(38, -1, 25), new ShopItem(39, -1, 60), new ShopItem(65, -1, 40), new ShopItem(144, -1, 200)
		};
		public static readonly ShopItem[] PIRATE_SHOP_MENU =
		{
			new ShopItem(24, 2000, 1000), new ShopItem(150, 2000, 1500), new ShopItem(151, 3200, 2400), new ShopItem(41, 300, 200), new ShopItem(137, 400, 250), new ShopItem(142, 500, 300)
		};
		/// <summary>
		/// The jobs offered at the bars: resource, quantity, species of the one asking, reward in
		/// chits, faction (SCIENCE, TOURISM, PRODUCTION) and the language key of the speech.
		/// </summary>
		public static readonly WorkType[] WORK_TYPES =
		{
			new WorkType(33, 10, 1, 600, PRODUCTION, "workSpeech0"),
			new WorkType(40, 8, 4, 500, SCIENCE, "workSpeech1"),
			new WorkType(18, 12, 2, 400, TOURISM, "workSpeech2"),
			new WorkType(2, 25, 1, 300, PRODUCTION, "workSpeech3"),
			new WorkType(47, 10, 3, 350, PRODUCTION, "workSpeech4"),
			new WorkType(7, 20, 4, 450, SCIENCE, "workSpeech5")
		};
		/// <summary>
		/// GameState.perspective 1 is inside the ship. Docking asks for the corridor by this other
		/// name, so it equals IN_INTERIOR.
		/// </summary>
		public const byte PERSPECTIVE_FIRSTPERSON = 1, PERSPECTIVE_MENU_SHIP_CONTROLS = 5;
		/// <summary>
		/// GameState.perspective 0 is the view from outside: the cosmos map, a system or a body.
		/// </summary>
		public const byte PERSPECTIVE_ZEROG = 0;
		/// <summary>
		/// The zoom of the system view (1 is the cosmos map, 500 a body's surface).
		/// </summary>
		public const int MAX_ZOOM = 100;
		public const byte MODE_CUTSCENE = 6;
		public const byte CUTSCENE_CYSTARS = 0, CUTSCENE_FUNNEL = 1;
		public const double DEG_TO_RAD = global::System.Math.PI / 180;
		/// <summary>
		/// GameState.shipDirection on a body, clockwise from up as GetArrow4 draws it.
		/// </summary>
		public const byte DIRECTION_UP = 0, DIRECTION_RIGHT = 1, DIRECTION_DOWN = 2, DIRECTION_LEFT = 3;

		/*
		 * STORY AND SPEAKERS
		 * Missions are the StoryConstant stages from the Grog on. A transmission's portrait frame:
		 * CRT_A and CRT_F the catto and doggo crew, CAT a catto, SYS station static, CAT_T and
		 * CRT_T the catto and doggo officials.
		 */
		public const byte MISSION_GROGS_MOST_HEROIC_ACTION = 9, MISSION_ENERGY_FUNNELS = 10, MISSION_MAGNIFICENT_FINALE = 11, MISSION_GROG_WHO_WAS_THAT_AGAIN = 12;
		public const byte CONT_CRT_A = 0, CONT_CAT = 1, CONT_SYS = 24, CONT_CAT_T = 26, CONT_CRT_F = 27, CONT_CRT_T = 31;
		public const int FINE_DESTROYED_HIVE = 500, FINE_DAMAGED_SPACE_STATION = 100;

		/*
		 * BODY VIEW
		 * Entity types by their surface: debris (rocks), moon, rocky planet, the guttelus (a
		 * creature the size of a ship) and the comet that rings a gas giant. A planet's subType is its soil colour
		 * 0-3, or 5-8 for the rotating soils.
		 */
		public const byte ENTITY_BIG_TYPE_DEBRIS = 1, ENTITY_BIG_TYPE_MOON = 2, ENTITY_BIG_TYPE_ROCKY = 3, ENTITY_BIG_TYPE_SHIP = 8, ENTITY_BIG_TYPE_GASGIANT_RING = 12;
		public const byte ENTITY_SUB_TYPE_SPACESTATION_ROTATIONCW = 5, ENTITY_SUB_TYPE_SPACESTATION_ROTATIONCCW = 8;
		public const byte USER_INTERFACE_MAIN = 0, USER_INTERFACE_TERRAFORMER = 1, USER_INTERFACE_ENERGYFUNNEL = 2, USER_INTERFACE_SHIPFACTORY = 3;
		public const byte TILE_GROUND_EMPTY = 0, TILE_SKY_EMPTY = 0, TILE_GROUND_OCCUPIED = 101, TILE_GROUND_HIVE = 205;
		public const byte TILE_AIR_GLOWING_INSECT = 20, TILE_AIR_GIFT_WITHIN_EGG = 21, TILE_AIR_BAD_PIRATE = 22, TILE_AIR_TWINKLES = 23, TILE_AIR_DEVIOUS_SHIP = 24;
		public const byte TILE_AIR_EGG = 219, TILE_AIR_HATCHED_EGG = 220, TILE_AIR_PIRATE_BODY = 221, TILE_AIR_MARKED_BODY = 222, TILE_AIR_CRASHED_SHIP = 223;
		/// <summary>
		/// GameState.transientAirStatus, the tileStatus text after a tile's name: 0 none, 1 off,
		/// 2 running; a greenhouse shaded, in full sun or off-world; an irrigator with or without
		/// water; a ranch thriving or struggling.
		/// </summary>
		public const byte AIR_REGULAR = 0, AIR_ON_POSH_TABLE_CLOTHED = 3, AIR_ON_POSH_TABLE_NAKED = 4, AIR_ON_POSH_TABLE_OUTSIDE = 5;
		public const byte AIR_ON_VERSE_PORTAL_ACTIVE = 6, AIR_ON_VERSE_PORTAL_INACTIVE = 7, AIR_ON_PLANT_HARD = 8, AIR_ON_PLANT_SOFT = 9;
		/// <summary>
		/// ActionUtil.CanPerform's action ids (1 is ActionIndex.Hyperjump, 2 travel in a system).
		/// </summary>
		public const int ACTION_MOVE = 3, ACTION_COLLECT = 4, ACTION_MODIFY_WORLD = 5, ACTION_MINE = 6, ACTION_INVENTORY_MANAGEMENT = 7, ACTION_PLAN_BUILD = 20;
		/// <summary>
		/// Harmony and culture both count toward tourism.
		/// </summary>
		public const int RATING_HARMONY = TOURISM, RATING_CULTURE = TOURISM;
		/// <summary>
		/// Crew positions (crewPosition in the language file) that can crew a new ship.
		/// </summary>
		public const byte CREW_SHIP_FACTORY_SCIENTIST = 4, CREW_SUC_MECHANIC = 5;
		/// <summary>
		/// The damage flag of the telepopper, which beams things between the ship and a surface.
		/// </summary>
		public const int SHIP_COMPONENT_TELEPOPPER = 3;
		/// <summary>
		/// The item that fits each addon id of GameState.addons, 0 where none does: 145 long-range
		/// scanner 1, 146 wormhole drive 2, 150 signal jammer 6, 151 zap cannon 7, 152 grapple beam
		/// 8, 153 warp drive 9. Items 147-149 are engine glows, giving ENGINE_GLOWS' colours.
		/// </summary>
		public static readonly byte[] ADDON_ITEMS = { 0, 145, 146, 0, 0, 0, 150, 151, 152, 153 };
		public static readonly short[] ENGINE_GLOWS = { 12, 9, 10 };
		public const byte ADDON_SCANNER = 1, ADDON_JAMMER = 6, ADDON_ZAP_CANNON = 7, ADDON_GRAPPLE = 8;
		/// <summary>
		/// The colours of the five lights on a sanctuary station seen from the bridge.
		/// </summary>
		public static readonly short[] SANCTUARY_COLOUR_WINDING = { 12, 14, 10, 11, 9, 13 };
		/// <summary>
		/// The most a pump charges for a unit of petroop; science lowers the price.
		/// </summary>
		public const int PETROOP_COST = 250;

		/// <summary>
		/// What can be built on a surface, in the build menu's order, with its cost {item, count}.
		/// Machines are built running; yard, pasture, field and fuel pump are ground.
		/// </summary>
		public static readonly BuildTemplate[] BUILD_MENU =
		{
			new BuildTemplate(105, new byte[,] { { 129, 2 }, { 134, 1 } }),
			new BuildTemplate(106, new byte[,] { { 129, 2 }, { 131, 1 } }),
			new BuildTemplate(107, new byte[,] { { 130, 2 }, { 134, 2 } }),
			new BuildTemplate(108, new byte[,] { { 130, 2 }, { 143, 2 } }),
			new BuildTemplate(110, new byte[,] { { 40, 2 }, { 131, 1 } }),
			new BuildTemplate(111, new byte[,] { { 131, 1 }, { 134, 1 } }),
			new BuildTemplate(112, new byte[,] { { 129, 2 } }),
			new BuildTemplate(113, new byte[,] { { 129, 1 }, { 143, 1 } }),
			new BuildTemplate(117, new byte[,] { { 130, 1 }, { 40, 2 } }),
			new BuildTemplate(121, new byte[,] { { 129, 1 }, { 97, 1 } }),
			new BuildTemplate(124, new byte[,] { { 40, 2 }, { 135, 1 } }),
			new BuildTemplate(122, new byte[,] { { 131, 1 } }),
			new BuildTemplate(123, new byte[,] { { 131, 2 } }),
			new BuildTemplate(94, new byte[,] { { 32, 1 }, { 131, 1 } }),
			new BuildTemplate(109, new byte[,] { { 129, 1 } }),
			new BuildTemplate(192, new byte[,] { { 129, 1 } }),
			new BuildTemplate(196, new byte[,] { { 129, 1 } }),
			new BuildTemplate(126, new byte[,] { { 130, 1 }, { 134, 2 } })
		};
		/// <summary>
		/// Refunds for tiles that the build menu does not list: machines switched off give back
		/// their build cost, and ripe plants their crop.
		/// </summary>
		public static readonly BuildTemplate[] DESTROY_TEMPLATES =
		{
			new BuildTemplate(89, new byte[,] { { 129, 2 }, { 134, 1 } }),
			new BuildTemplate(90, new byte[,] { { 129, 2 }, { 131, 1 } }),
			new BuildTemplate(91, new byte[,] { { 130, 2 }, { 134, 2 } }),
			new BuildTemplate(92, new byte[,] { { 130, 2 }, { 143, 2 } }),
			new BuildTemplate(88, new byte[,] { { 129, 2 } }),
			new BuildTemplate(87, new byte[,] { { 129, 1 }, { 143, 1 } }),
			new BuildTemplate(86, new byte[,] { { 130, 1 }, { 40, 2 } }),
			new BuildTemplate(116, new byte[,] { { 18, 1 } }),
			new BuildTemplate(120, new byte[,] { { 129, 1 } })
		};
		/// <summary>
		/// A plan marker costs nothing.
		/// </summary>
		public static readonly BuildTemplate PLAN_BUILD_TEMPLATE = new BuildTemplate(TILE_AIR_MESSAGE, new byte[0, 2]);
		/// <summary>
		/// {item, most of it, threshold}: a roll of 0-99 below a row's threshold (and above the
		/// last row's) gives 1 to the most of its item.
		/// </summary>
		public static readonly int[,] CRASHED_SHIP_LOOT_TABLE = { { 47, 5, 40 }, { 129, 3, 60 }, { 134, 3, 75 }, { 138, 2, 90 }, { 144, 1, 100 } };
		/// <summary>
		/// The ship factory: ships (ids above 255) for chits, then the engine glows and addons it
		/// fits from the inventory (buy price -1).
		/// </summary>
		public static readonly ShopItem[] SHIP_FACTORY_MENU =
		{
			new ShopItem(256, 5000, -1), new ShopItem(257, 8000, -1), new ShopItem(258, 12000, -1),
			new ShopItem(145, -1, -1), new ShopItem(146, -1, -1), new ShopItem(147, -1, -1), new ShopItem(148, -1, -1), new ShopItem(149, -1, -1),
			new ShopItem(150, -1, -1), new ShopItem(151, -1, -1), new ShopItem(152, -1, -1), new ShopItem(153, -1, -1)
		};
		/// <summary>
		/// The super structures that TileUtil.FindSuperStructure recognises, and their recipes: the
		/// air tiles of the square from its top-left, [z, x], where 0 takes anything.
		/// </summary>
		public static readonly byte[] SUPER_STRUCTURE_TILES = { 214, 212, 213, 215, 216, 206 };
		public static readonly byte[][,] SUPER_STRUCTURE_RECIPES =
		{
			new byte[,] { { 108, 113, 108 }, { 113, 124, 113 }, { 108, 113, 108 } },
			new byte[,] { { 0, 124, 124, 124, 0 }, { 124, 0, 0, 0, 124 }, { 124, 0, 94, 0, 124 }, { 124, 0, 0, 0, 124 }, { 0, 124, 124, 124, 0 } },
			new byte[,] { { 108, 108, 108, 108, 108 }, { 108, 0, 0, 0, 108 }, { 108, 0, 124, 0, 108 }, { 108, 0, 0, 0, 108 }, { 108, 108, 108, 108, 108 } },
			new byte[,] { { 110, 0, 111, 0, 110 }, { 0, 0, 0, 0, 0 }, { 111, 0, 106, 0, 111 }, { 0, 0, 0, 0, 0 }, { 110, 0, 111, 0, 110 } },
			new byte[,] { { 0, 0, 107, 0, 0 }, { 0, 0, 107, 0, 0 }, { 107, 107, 124, 107, 107 }, { 0, 0, 107, 0, 0 }, { 0, 0, 107, 0, 0 } },
			new byte[,] { { 0, 0, 94, 0, 0 }, { 0, 123, 122, 123, 0 }, { 94, 122, 94, 122, 94 }, { 0, 123, 122, 123, 0 }, { 0, 0, 94, 0, 0 } }
		};
	}
}
