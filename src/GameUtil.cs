using System;

namespace Game
{
	/// <summary>
	/// Game actions shared by the processors and the ships.
	/// </summary>
	static class GameUtil
	{
		/// <summary>
		/// The cells reached by the last flood, nearest to its start first.
		/// </summary>
		private static readonly int[] floodX = new int[Constant.MAX_ENTITY_WIDTH * Constant.MAX_ENTITY_DEPTH];
		private static readonly int[] floodZ = new int[Constant.MAX_ENTITY_WIDTH * Constant.MAX_ENTITY_DEPTH];

		/*
		 * FLOOD FILL
		 * Cells marked in GameState.floodFillMap are not flooded again until the next reset, so
		 * floods on the same body between two resets never cover the same cell twice.
		 */

		public static void ResetFloodFill()
		{
			if (GameState.floodFillMap == null)
			{
				GameState.floodFillMap = new bool[Constant.MAX_ENTITY_WIDTH, Constant.MAX_ENTITY_DEPTH];
			}
			else
			{
				Array.Clear(GameState.floodFillMap);
			}

			GameState.floodFillResets++;
		}

		/// <summary>
		/// Collects the patch of the resource tile that lies on yard ground and is 4-connected to
		/// (x, z): each cell is counted into transientResourceCount and set to clear.
		/// </summary>
		public static void SearchYardForResource(Entity entity, int x, int z, byte tile, byte clear)
		{
			int count = Flood(entity, x, z, Constant.TILE_GROUND_YARD, true, tile);

			for (int i = 0; i < count; i++)
			{
				entity.SetAirRaw(floodX[i], floodZ[i], clear);
			}

			GameState.transientResourceCount += (short)count;
		}

		/// <summary>
		/// Finds the free cell nearest to (x, z) on the patch of groundTile 4-connected to it, and
		/// puts it in lastFilledX/Z (they stay as they were when there is none). The start cell
		/// itself may be on other ground, such as the machine that places. cancelFlood is set when
		/// the patch holds the cell cancelFloodOnX/Z.
		/// </summary>
		public static void FindLocationToPlace(Entity entity, int x, int z, byte groundTile)
		{
			int count = Flood(entity, x, z, groundTile, false, 0);
			bool found = false;

			for (int i = 0; i < count; i++)
			{
				if (floodX[i] == GameState.cancelFloodOnX && floodZ[i] == GameState.cancelFloodOnZ)
				{
					GameState.cancelFlood = true;
				}

				if (!found && entity.GetGroundRaw(floodX[i], floodZ[i]) == groundTile && TileUtil.TileIsPassable(entity.GetAirRaw(floodX[i], floodZ[i])))
				{
					GameState.lastFilledX = floodX[i];
					GameState.lastFilledZ = floodZ[i];
					found = true;
				}
			}
		}

		/// <summary>
		/// Floods from (x, z) over the 4-connected cells whose ground is groundTile and, when
		/// matchAir is set, whose air is airTile. The start cell is always taken unless it is off
		/// the map or already flooded. The cells go to floodX/Z in the order reached; the count is
		/// returned.
		/// </summary>
		private static int Flood(Entity entity, int x, int z, byte groundTile, bool matchAir, byte airTile)
		{
			int width = entity.GetWidth();
			int depth = entity.GetEditableDepth();

			if (x < 0 || z < 0 || x >= width || z >= depth || GameState.floodFillMap[x, z])
			{
				return 0;
			}

			GameState.floodFillMap[x, z] = true;
			floodX[0] = x;
			floodZ[0] = z;
			int count = 1;

			for (int i = 0; i < count; i++)
			{
				// The four neighbours: right, left, down and up.
				for (int n = 0; n < 4; n++)
				{
					int nextX = floodX[i] + (n == 0 ? 1 : n == 1 ? -1 : 0);
					int nextZ = floodZ[i] + (n == 2 ? 1 : n == 3 ? -1 : 0);

					if (nextX >= 0 && nextZ >= 0 && nextX < width && nextZ < depth && !GameState.floodFillMap[nextX, nextZ]
						&& entity.GetGroundRaw(nextX, nextZ) == groundTile && (!matchAir || entity.GetAirRaw(nextX, nextZ) == airTile))
					{
						GameState.floodFillMap[nextX, nextZ] = true;
						floodX[count] = nextX;
						floodZ[count] = nextZ;
						count++;
					}
				}
			}

			return count;
		}
	}
}
