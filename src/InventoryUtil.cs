using System;

namespace Game
{
	/// <summary>
	/// Works on an inventory of [slot, 0] item id (0 = empty) and [slot, 1] count.
	/// </summary>
	static class InventoryUtil
	{
		public static void Give(short[,] inventory, byte id)
		{
			Give(inventory, id, 1);
		}

		/// <summary>
		/// Adds to the item's stack, or else starts one in the first empty slot. With no empty slot
		/// the items are lost.
		/// </summary>
		public static void Give(short[,] inventory, byte id, short amount)
		{
			int slot = -1;

			for (int i = 0; i < inventory.GetLength(0) && slot == -1; i++)
			{
				if (inventory[i, 0] == id)
				{
					slot = i;
				}
			}

			for (int i = 0; i < inventory.GetLength(0) && slot == -1; i++)
			{
				if (inventory[i, 0] == 0)
				{
					slot = i;
				}
			}

			if (slot > -1)
			{
				inventory[slot, 0] = id;
				inventory[slot, 1] += amount;
			}
		}

		/// <summary>
		/// Takes the amount from the slots that hold the item, first slot first, emptying the slots
		/// that run out.
		/// </summary>
		public static void Take(short[,] inventory, byte id, short amount)
		{
			for (int i = 0; i < inventory.GetLength(0) && amount > 0; i++)
			{
				if (inventory[i, 0] == id)
				{
					short taken = Math.Min(amount, inventory[i, 1]);
					inventory[i, 1] -= taken;
					amount -= taken;
					if (inventory[i, 1] <= 0)
					{
						inventory[i, 0] = 0;
						inventory[i, 1] = 0;
					}
				}
			}
		}

		/// <summary>
		/// The count of the item across the inventory.
		/// </summary>
		public static int GetAmount(short[,] inventory, short id)
		{
			int amount = 0;

			for (int i = 0; i < inventory.GetLength(0); i++)
			{
				if (inventory[i, 0] == id)
				{
					amount += inventory[i, 1];
				}
			}

			return amount;
		}

		public static bool Contains(short[,] inventory, byte id)
		{
			return GetAmount(inventory, id) > 0;
		}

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
