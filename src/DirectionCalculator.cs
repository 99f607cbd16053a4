namespace Game
{
	/// <summary>
	/// Names the eight directions in the order of Graphics2D.GetArrow8's ring, clockwise from
	/// north (+z).
	/// </summary>
	static class DirectionCalculator
	{
		public enum Direction : byte
		{
			N = 0,
			NE = 1,
			E = 2,
			SE = 3,
			S = 4,
			SW = 5,
			W = 6,
			NW = 7
		}
	}
}
