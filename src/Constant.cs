using System.Collections.Generic;

namespace Game
{
	/// <summary>
	/// Fixed ids, sizes and data tables shared by the game's processors and renderers.
	/// </summary>
	static class Constant
	{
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
	}
}
