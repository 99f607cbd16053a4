namespace Game
{
	/// <summary>
	/// Works on an inventory of [slot, 0] item id (0 = empty) and [slot, 1] count.
	/// </summary>
	static class InventoryUtil
	{
		/// <summary>
		/// Takes one of the item from the first slot that holds it. A slot that reaches 0 is
		/// emptied.
		/// </summary>
		public static void Take(short[,] inventory, byte id)
		{
			for (int i = 0; i < inventory.GetLength(0); i++)
			{
				if (inventory[i, 0] == id)
				{
					inventory[i, 1]--;
					if (inventory[i, 1] <= 0)
					{
						inventory[i, 0] = 0;
						inventory[i, 1] = 0;
					}
					return;
				}
			}
		}
	}
}
