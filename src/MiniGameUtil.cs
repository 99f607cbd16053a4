namespace Game
{
	/// <summary>
	/// The state of the bar's three games, which each game's processor and renderer share, and
	/// the calls that start each game afresh.
	/// </summary>
	static class MiniGameUtil
	{
		public static readonly global::System.Random random = new global::System.Random();

		/// <summary>
		/// Tile steps by direction / 2 (0 +z, 1 +x, 2 -z, 3 -x), and the corners of a tile
		/// clockwise from its north-west one, as InteriorUtil builds the station.
		/// </summary>
		public static readonly int[] SIDE_X = { 0, 1, 0, -1 };
		public static readonly int[] SIDE_Z = { 1, 0, -1, 0 };
		private static readonly int[] CORNER_X = { 0, 1, 1, 0 };
		private static readonly int[] CORNER_Z = { 1, 1, 0, 0 };

		/// <summary>
		/// Rock Blaster's field in cells, y down from the top; the ship sits on the bottom row.
		/// Lives at 0 means no game is running.
		/// </summary>
		public const int ROCK_BLASTER_WIDTH = 40, ROCK_BLASTER_HEIGHT = 30, ROCK_BLASTER_LIVES = 3;
		public static bool[,] rockBlasterRocks = new bool[ROCK_BLASTER_WIDTH, ROCK_BLASTER_HEIGHT];
		public static bool[,] rockBlasterShots = new bool[ROCK_BLASTER_WIDTH, ROCK_BLASTER_HEIGHT];
		public static int rockBlasterShipX, rockBlasterScore, rockBlasterLives, rockBlasterTick;

		/// <summary>
		/// Spacejack's cards are 0-51: rank card % 13 + 1 (1 the ace, 11-13 the faces), suit
		/// card / 13. spacejackResult is the language key of the round's end, null while the player
		/// is still to play.
		/// </summary>
		public const int SPACEJACK_MAX_CARDS = 12;
		public static byte[] spacejackDeck = new byte[52];
		public static byte[] spacejackPlayer = new byte[SPACEJACK_MAX_CARDS], spacejackDealer = new byte[SPACEJACK_MAX_CARDS];
		public static int spacejackDeckIndex, spacejackPlayerCount, spacejackDealerCount;
		public static string spacejackResult;

		/// <summary>
		/// Maze Base is MAZE_BASE_SIZE tiles square in the corner of the 64 by 64 interior grids,
		/// entered at (1, 1); the way out is the far corner's tile, beside a door in the outer wall.
		/// </summary>
		public const int MAZE_BASE_CELLS = 12, MAZE_BASE_SIZE = 2 * MAZE_BASE_CELLS + 1, MAZE_BASE_EXIT = MAZE_BASE_SIZE - 2;
		public static int mazeBaseSteps;
		public static bool mazeBaseFinished;

		public static void ResetRockBlaster()
		{
			rockBlasterRocks = new bool[ROCK_BLASTER_WIDTH, ROCK_BLASTER_HEIGHT];
			rockBlasterShots = new bool[ROCK_BLASTER_WIDTH, ROCK_BLASTER_HEIGHT];
			rockBlasterShipX = ROCK_BLASTER_WIDTH / 2;
			rockBlasterScore = rockBlasterTick = 0;
			rockBlasterLives = ROCK_BLASTER_LIVES;
		}

		/// <summary>
		/// Shuffles the deck and deals two cards each, the player first.
		/// </summary>
		public static void ResetSpacejack()
		{
			for (int i = 0; i < 52; i++)
			{
				int j = random.Next(i + 1);
				spacejackDeck[i] = spacejackDeck[j];
				spacejackDeck[j] = (byte)i;
			}

			spacejackDeckIndex = spacejackPlayerCount = spacejackDealerCount = 0;
			spacejackResult = null;

			for (int i = 0; i < 2; i++)
			{
				spacejackPlayer[spacejackPlayerCount++] = NextCard();
				spacejackDealer[spacejackDealerCount++] = NextCard();
			}
		}

		public static byte NextCard()
		{
			return spacejackDeck[spacejackDeckIndex++];
		}

		/// <summary>
		/// Faces count 10 and aces 1, or 11 when that doesn't go over 21.
		/// </summary>
		public static int HandValue(byte[] cards, int count)
		{
			int value = 0;
			bool ace = false;

			for (int i = 0; i < count; i++)
			{
				int rank = cards[i] % 13 + 1;
				value += global::System.Math.Min(rank, 10);
				ace |= rank == 1;
			}

			return ace && value <= 11 ? value + 10 : value;
		}

		/// <summary>
		/// Carves a new maze into the interior grids (a depth-first walk from cell to cell, knocking
		/// down the wall between), builds spaceStationMap from it the way InteriorUtil builds the
		/// station, and stands the player at the entrance facing an open way.
		/// </summary>
		public static void ResetMazeBase()
		{
			GameState.recalculating3dGeometry = true;

			GameState.wall3dTiles = new short[64, 64];
			GameState.texture3dTiles = new byte[64, 64];
			GameState.floor3dTiles = new byte[64, 64];
			GameState.ceiling3dTiles = new byte[64, 64];
			GameState.fogMap3d = new bool[64, 64];

			for (int x = 0; x < MAZE_BASE_SIZE; x++)
			{
				for (int z = 0; z < MAZE_BASE_SIZE; z++)
				{
					GameState.wall3dTiles[x, z] = 1;
					GameState.texture3dTiles[x, z] = 3;
					GameState.floor3dTiles[x, z] = GameState.ceiling3dTiles[x, z] = 2;
				}
			}

			int[] stack = new int[MAZE_BASE_CELLS * MAZE_BASE_CELLS];
			int top = 0;
			GameState.wall3dTiles[1, 1] = 0;

			while (top >= 0)
			{
				int cellX = stack[top] % MAZE_BASE_CELLS;
				int cellZ = stack[top] / MAZE_BASE_CELLS;
				int start = random.Next(4);
				int turn = random.Next(2) * 2 + 1;
				bool moved = false;

				for (int i = 0; i < 4 && !moved; i++)
				{
					int side = (start + i * turn) % 4;
					int nextX = cellX + SIDE_X[side];
					int nextZ = cellZ + SIDE_Z[side];

					if (nextX >= 0 && nextZ >= 0 && nextX < MAZE_BASE_CELLS && nextZ < MAZE_BASE_CELLS && GameState.wall3dTiles[2 * nextX + 1, 2 * nextZ + 1] != 0)
					{
						GameState.wall3dTiles[2 * cellX + 1 + SIDE_X[side], 2 * cellZ + 1 + SIDE_Z[side]] = 0;
						GameState.wall3dTiles[2 * nextX + 1, 2 * nextZ + 1] = 0;
						stack[++top] = nextZ * MAZE_BASE_CELLS + nextX;
						moved = true;
					}
				}

				if (!moved)
				{
					top--;
				}
			}

			// The door beside the way out.
			GameState.wall3dTiles[MAZE_BASE_EXIT + 1, MAZE_BASE_EXIT] = 3;
			GameState.texture3dTiles[MAZE_BASE_EXIT + 1, MAZE_BASE_EXIT] = 5;

			Map3D map = new Map3D((MAZE_BASE_SIZE + 1) * (MAZE_BASE_SIZE + 1), 4 * MAZE_BASE_SIZE * MAZE_BASE_SIZE, true, true);

			// Node i * (MAZE_BASE_SIZE + 1) + j is corner (i, j), the south-west corner of tile (i, j).
			for (int i = 0; i <= MAZE_BASE_SIZE; i++)
			{
				for (int j = 0; j <= MAZE_BASE_SIZE; j++)
				{
					map.AddNode(8 * i - 4, 8 * j - 4, i, j);
				}
			}

			for (int x = 1; x < MAZE_BASE_SIZE - 1; x++)
			{
				for (int z = 1; z < MAZE_BASE_SIZE - 1; z++)
				{
					for (int side = 0; side < 4; side++)
					{
						int next = (side + 1) % 4;

						if (GameState.wall3dTiles[x, z] == 0 && GameState.wall3dTiles[x + SIDE_X[side], z + SIDE_Z[side]] != 0)
						{
							map.AddFace((x + CORNER_X[side]) * (MAZE_BASE_SIZE + 1) + z + CORNER_Z[side], (x + CORNER_X[next]) * (MAZE_BASE_SIZE + 1) + z + CORNER_Z[next], GameState.texture3dTiles[x + SIDE_X[side], z + SIDE_Z[side]]);
						}
					}
				}
			}

			GameState.spaceStationMap = map;
			GameState.player3dX = GameState.player3dZ = 1;
			GameState.player3dDirection = (byte)(GameState.wall3dTiles[1, 2] == 0 ? 0 : 2);
			mazeBaseSteps = 0;
			mazeBaseFinished = false;
			MarkMazeSeen();
			InteriorUtil.UpdateCamera();

			GameState.recalculating3dGeometry = false;
		}

		/// <summary>
		/// Marks in fogMap3d the tiles round the player and round each open tile straight ahead,
		/// up to the wall that ends the view.
		/// </summary>
		public static void MarkMazeSeen()
		{
			int x = GameState.player3dX;
			int z = GameState.player3dZ;
			int side = GameState.player3dDirection / 2;

			do
			{
				for (int i = -1; i <= 1; i++)
				{
					for (int j = -1; j <= 1; j++)
					{
						GameState.fogMap3d[x + i, z + j] = true;
					}
				}

				x += SIDE_X[side];
				z += SIDE_Z[side];
			}
			while (GameState.wall3dTiles[x, z] == 0);
		}
	}
}
