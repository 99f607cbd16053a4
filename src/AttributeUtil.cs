namespace Game
{
	/// <summary>
	/// Works on a set of byte values kept in a fixed array, with 0 marking a free slot: the addons
	/// fitted to the ship and the collectibles found.
	/// </summary>
	static class AttributeUtil
	{
		/// <summary>
		/// Puts the value in the first free slot, unless it is in the set already. A full set keeps
		/// what it has.
		/// </summary>
		public static void Add(byte[] set, byte value)
		{
			if (Contains(set, value))
			{
				return;
			}

			for (int i = 0; i < set.Length; i++)
			{
				if (set[i] == 0)
				{
					set[i] = value;
					return;
				}
			}
		}

		public static bool Contains(byte[] set, byte value)
		{
			for (int i = 0; i < set.Length; i++)
			{
				if (set[i] == value)
				{
					return true;
				}
			}

			return false;
		}
	}
}
