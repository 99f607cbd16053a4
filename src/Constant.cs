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
		/// GameState.perspective 1 is inside the ship. Docking asks for the corridor by this other
		/// name, so it equals IN_INTERIOR.
		/// </summary>
		public const byte PERSPECTIVE_FIRSTPERSON = 1, PERSPECTIVE_MENU_SHIP_CONTROLS = 5;
	}
}
