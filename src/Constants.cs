namespace Game
{
	/// <summary>
	/// The air tiles that furnish a city's yards. Furniture with no tile of its own (bed,
	/// computer, lantern, table) is the scrap sculpture (209), the yard ornament.
	/// </summary>
	static class Constants
	{
		public const byte RIVER = 1;
		public const byte YARD_SAND_PIT = 9;
		public const byte YARD_FOUNTAIN = 94;
		public const byte YARD_PLANT = 115;
		public const byte YARD_TREE = 119;
		public const byte YARD_PLANT_POT = 122;
		public const byte YARD_TREE_POT = 123;
		public const byte YARD_BED = 209;
		public const byte YARD_COMPUTER = 209;
		public const byte YARD_LANTERN = 209;
		public const byte YARD_TABLE = 209;
	}
}
