using System;

namespace Game
{
	/// <summary>
	/// Questions about tile ids. The ground, air and sky layers share one numbering.
	/// </summary>
	static class TileUtil
	{
		/// <summary>
		/// UseConnectedResource's search: the cells reached, and a stamp per cell that marks it seen
		/// by the current search.
		/// </summary>
		private static readonly int[] connectedX = new int[Constant.MAX_ENTITY_WIDTH * Constant.MAX_ENTITY_DEPTH];
		private static readonly int[] connectedZ = new int[Constant.MAX_ENTITY_WIDTH * Constant.MAX_ENTITY_DEPTH];
		private static readonly int[,] connectedSeen = new int[Constant.MAX_ENTITY_WIDTH, Constant.MAX_ENTITY_DEPTH];
		private static int connectedStamp;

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

		/// <summary>
		/// The ores a mine digs and the refinery refines: 2-10 and 12-14.
		/// </summary>
		public static bool TileIsMinable(byte ground)
		{
			return ground >= 2 && ground <= 10 || ground >= 12 && ground <= 14;
		}

		/// <summary>
		/// What an extractor draws: water, petroop seep, oxorine, exotic vent and pollution.
		/// </summary>
		public static bool TileIsExtractable(byte ground)
		{
			return ground == 1 || ground == 11 || ground == 15 || ground == 16 || ground == 17;
		}

		public static bool TileIsMinableOrExtractable(byte ground)
		{
			return TileIsMinable(ground) || TileIsExtractable(ground);
		}

		/// <summary>
		/// The tiles that belong to the ground layer: cleared and rocky ground, grassland, forest,
		/// spring, yard, fuel pump, pasture, field and hive.
		/// </summary>
		public static bool TileIsGround(byte tile)
		{
			return tile >= 98 && tile <= 102 || tile == 109 || tile == 126 || tile == 192 || tile == 196 || tile == 205;
		}

		/// <summary>
		/// Whether a built tile must stand on ground. A ground tile is its own footing, so on rocks
		/// and gas giants it can be laid over open space.
		/// </summary>
		public static bool RequiresGround(byte tile)
		{
			return !TileIsGround(tile);
		}

		/// <summary>
		/// The machines that switch between running and off.
		/// </summary>
		public static bool TileCanBeToggled(byte tile)
		{
			return tile >= 105 && tile <= 108 || tile == 112 || tile == 113 || tile == 117 || tile >= 86 && tile <= 92;
		}

		public static bool TileIsAdjacentToGround(Entity entity, int x, int z, byte tile)
		{
			return entity.GetGround(x - 1, z) == tile || entity.GetGround(x + 1, z) == tile || entity.GetGround(x, z - 1) == tile || entity.GetGround(x, z + 1) == tile;
		}

		public static bool TileIsAdjacentToAir(Entity entity, int x, int z, byte tile)
		{
			return entity.GetAir(x - 1, z) == tile || entity.GetAir(x + 1, z) == tile || entity.GetAir(x, z - 1) == tile || entity.GetAir(x, z + 1) == tile;
		}

		/// <summary>
		/// Puts the tile in its layer and asks for the area round it to be checked for a finished
		/// super structure.
		/// </summary>
		public static void AddTile(Entity entity, int x, int z, byte tile)
		{
			if (TileIsGround(tile))
			{
				entity.SetGround(x, z, tile);
			}
			else
			{
				entity.SetAir(x, z, tile);
			}

			GameState.checkForSuperStructureX = x;
			GameState.checkForSuperStructureZ = z;
		}

		/// <summary>
		/// Removes what is in the air, leaving the clear tile, or else clears the ground. Returns
		/// the tile removed, or 0 when there was nothing to remove (open air over cleared ground
		/// or space).
		/// </summary>
		public static byte DestroyTile(Entity entity, int x, int z)
		{
			byte air = entity.GetAir(x, z);
			byte ground = entity.GetGround(x, z);

			if (air != Constant.TILE_AIR_EMPTY && air != entity.GetClearTile())
			{
				entity.SetAir(x, z, entity.GetClearTile());
				return air;
			}

			if (ground != Constant.TILE_GROUND_EMPTY && ground != Constant.TILE_GROUND_CLEARED && ground != Constant.TILE_GROUND_CLEARED_ROCKY)
			{
				entity.SetGround(x, z, entity.type == Constant.ENTITY_BIG_TYPE_ROCKY ? Constant.TILE_GROUND_CLEARED_ROCKY : Constant.TILE_GROUND_CLEARED);
				return ground;
			}

			return 0;
		}

		/// <summary>
		/// The super structure whose recipe fills the square with its top-left at (x, z), or 0.
		/// The square must lie on the map.
		/// </summary>
		public static byte FindSuperStructure(Entity entity, int x, int z)
		{
			for (int i = 0; i < Constant.SUPER_STRUCTURE_TILES.Length; i++)
			{
				byte[,] recipe = Constant.SUPER_STRUCTURE_RECIPES[i];
				int size = recipe.GetLength(0);
				bool matches = x >= 0 && z >= 0 && x + size <= entity.GetWidth() && z + size <= entity.GetEditableDepth();

				for (int row = 0; row < size && matches; row++)
				{
					for (int column = 0; column < size && matches; column++)
					{
						matches = recipe[row, column] == 0 || entity.GetAirRaw(x + column, z + row) == recipe[row, column];
					}
				}

				if (matches)
				{
					return Constant.SUPER_STRUCTURE_TILES[i];
				}
			}

			return 0;
		}

		/// <summary>
		/// The sanctuary is the body that the generator lays round the ancient portal (211) at
		/// its centre.
		/// </summary>
		public static bool EntityIsSanctuary(Entity entity)
		{
			return entity.GetAir(GenerationConstant.SANCTUARY_CENTRE_X, GenerationConstant.SANCTUARY_CENTRE_Z) == 211;
		}

		/// <summary>
		/// Frees an active-tile slot; the list is packed again at the next sort.
		/// </summary>
		public static void ClearActiveTile(int index)
		{
			GameState.activeTiles[index] = new ActiveTile(-1, -1, 0, 0);
			GameState.firstUnusedActiveTile = Math.Min(GameState.firstUnusedActiveTile, index);
			GameState.activeTilesDirty = true;
		}

		/// <summary>
		/// Uses up one of the resource (a grazer or biomass) from the pasture and fields joined to
		/// the machine at (x, z): the nearest is replaced by the empty tile. False when none is
		/// joined.
		/// </summary>
		public static bool UseConnectedResource(Entity entity, int x, int z, byte resource, byte empty)
		{
			connectedStamp++;
			connectedSeen[x, z] = connectedStamp;
			connectedX[0] = x;
			connectedZ[0] = z;
			int count = 1;

			for (int i = 0; i < count; i++)
			{
				for (int n = 0; n < 4; n++)
				{
					int nextX = connectedX[i] + (n == 0 ? 1 : n == 1 ? -1 : 0);
					int nextZ = connectedZ[i] + (n == 2 ? 1 : n == 3 ? -1 : 0);

					if (nextX >= 0 && nextZ >= 0 && nextX < entity.GetWidth() && nextZ < entity.GetEditableDepth() && connectedSeen[nextX, nextZ] != connectedStamp
						&& (entity.GetGroundRaw(nextX, nextZ) == 192 || entity.GetGroundRaw(nextX, nextZ) == 196))
					{
						if (entity.GetAirRaw(nextX, nextZ) == resource)
						{
							entity.SetAirRaw(nextX, nextZ, empty);
							return true;
						}

						connectedSeen[nextX, nextZ] = connectedStamp;
						connectedX[count] = nextX;
						connectedZ[count] = nextZ;
						count++;
					}
				}
			}

			return false;
		}
	}
}
