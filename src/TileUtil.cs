namespace Game
{
	/// <summary>
	/// Questions about tile ids. The ground, air and sky layers share one numbering.
	/// </summary>
	static class TileUtil
	{
		/// <summary>
		/// Nothing blocks here: empty, oxorine, pollution, a super structure's cover or a plan
		/// marker. In the sky only 0 passes, so clouds, birds and smoke do not.
		/// </summary>
		public static bool TileIsPassable(byte tile)
		{
			return tile == Constant.TILE_AIR_EMPTY || tile == Constant.TILE_AIR_OXORINE || tile == Constant.TILE_AIR_POLLUTION
				|| tile == Constant.TILE_AIR_SUPER_STRUCTURE || tile == Constant.TILE_AIR_MESSAGE;
		}

		/// <summary>
		/// Whether the tile can be beamed into the inventory: the resources 1-31 and 128-191 and
		/// animals (97). Passable air (oxorine, pollution) holds nothing to take.
		/// </summary>
		public static bool IsCargo(byte tile)
		{
			return !TileIsPassable(tile) && (tile >= 1 && tile <= 31 || tile == Constant.TILE_AIR_ANIMAL || tile >= 128 && tile <= 191);
		}

		/// <summary>
		/// The air tiles that GameProcessor.ProcessTile simulates: machines that are on, spawners,
		/// growing plants, hives and the special machines.
		/// </summary>
		public static bool AirTileTypeIsActive(byte tile)
		{
			switch (tile)
			{
				case 105:
				case 106:
				case 107:
				case 108:
				case 110:
				case 111:
				case 112:
				case 113:
				case 114:
				case 115:
				case 117:
				case 118:
				case 119:
				case 121:
				case 124:
				case 154:
				case 155:
				case 204:
				case 205:
				case 213:
				case 215:
				case 217:
					return true;
				default:
					return false;
			}
		}
	}
}
