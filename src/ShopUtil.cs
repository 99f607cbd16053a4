namespace Game
{
	/// <summary>
	/// Moves the choice through the open shop menu (GameState.currentMenu), wrapping at either end.
	/// </summary>
	static class ShopUtil
	{
		public static void MoveShopChoiceUp()
		{
			if (GameState.menuChoice > 0)
			{
				GameState.menuChoice--;
			}
			else
			{
				// The cast to byte assumes the menu has no more than 256 rows.
				GameState.menuChoice = (byte)(GameState.currentMenu.GetLength(0) - 1);
			}
		}

		public static void MoveShopChoiceDown()
		{
			if (GameState.menuChoice < (byte)(GameState.currentMenu.GetLength(0) - 1))
			{
				GameState.menuChoice++;
			}
			else
			{
				GameState.menuChoice = 0;
			}
		}
	}
}
