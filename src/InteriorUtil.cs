namespace Game
{
	/// <summary>
	/// Builds and changes the 3D inside of the ship and the station, and keeps its camera on the
	/// player.
	/// </summary>
	static class InteriorUtil
	{
		/// <summary>
		/// The corners of a tile clockwise from its north-west one, and the neighbour beyond the
		/// side that runs from each corner to the next (north, east, south, west).
		/// </summary>
		private static readonly int[] CORNER_X = { 0, 1, 1, 0 };
		private static readonly int[] CORNER_Z = { 1, 1, 0, 0 };
		private static readonly int[] SIDE_X = { 0, 1, 0, -1 };
		private static readonly int[] SIDE_Z = { 1, 0, -1, 0 };

		/// <summary>
		/// Fills the 64 by 64 tile grids from InteriorMap's layout and builds spaceStationMap from
		/// them: nodes at the tile corners, 8 world units apart with tile centres at 8 × tile, and a
		/// face wherever a block meets an open tile, running clockwise round the open tile. The
		/// station is always there, but its airlock door is open only while docked. The camera
		/// then jumps to the player.
		/// </summary>
		public static void SetUp3DInterior()
		{
			GameState.recalculating3dGeometry = true;

			GameState.wall3dTiles = new short[64, 64];
			GameState.texture3dTiles = new byte[64, 64];
			GameState.floor3dTiles = new byte[64, 64];
			GameState.ceiling3dTiles = new byte[64, 64];

			for (int row = 0; row < InteriorMap.INTERIOR_LAYOUT.Length; row++)
			{
				int z = InteriorMap.LAYOUT_TOP_Z - row;
				string line = InteriorMap.INTERIOR_LAYOUT[row];

				for (int x = 0; x < line.Length; x++)
				{
					int key = InteriorMap.LEGEND.IndexOf(line[x]);
					GameState.wall3dTiles[x, z] = InteriorMap.LEGEND_WALL_TYPES[key];
					GameState.texture3dTiles[x, z] = InteriorMap.LEGEND_TEXTURES[key];
					// Floors and ceilings: 1 in the ship, 2 in the station, 0 where there is nothing.
					GameState.floor3dTiles[x, z] = GameState.ceiling3dTiles[x, z] = (byte)(key == 0 ? 0 : x < 30 ? 1 : 2);
				}
			}

			// The airlock door, east of where docking puts the player (28, 32).
			if (GameUtil.CanDock(GameUtil.GetCurrentEntity()))
			{
				GameState.wall3dTiles[29, 32] = 0;
			}

			GameState.spaceStationMap = new Map3D(65 * 65, 4 * 64 * 64, true, true);
			BuildGeometry(GameState.spaceStationMap);
			InitialiseStation();
			UpdateCamera();

			GameState.recalculating3dGeometry = false;
		}

		/// <summary>
		/// Builds the map's nodes and faces afresh from the tile grids.
		/// </summary>
		private static void BuildGeometry(Map3D map)
		{
			map.lastNode = map.lastFace = 0;
			int[,] nodes = new int[65, 65];

			for (int x = 0; x < 64; x++)
			{
				for (int z = 0; z < 64; z++)
				{
					short wallType = GameState.wall3dTiles[x, z];

					if (wallType == 5)
					{
						map.AddFace(GetNode(map, nodes, x, z), GetNode(map, nodes, x + 1, z + 1), GameState.texture3dTiles[x, z]);
					}
					else if (wallType == 6)
					{
						map.AddFace(GetNode(map, nodes, x, z + 1), GetNode(map, nodes, x + 1, z), GameState.texture3dTiles[x, z]);
					}
					else if (GameState.texture3dTiles[x, z] > 0 && !IsBlock(x, z))
					{
						for (int side = 0; side < 4; side++)
						{
							int nextX = x + SIDE_X[side];
							int nextZ = z + SIDE_Z[side];

							if (IsBlock(nextX, nextZ))
							{
								int next = (side + 1) % 4;
								map.AddFace(GetNode(map, nodes, x + CORNER_X[side], z + CORNER_Z[side]), GetNode(map, nodes, x + CORNER_X[next], z + CORNER_Z[next]), GameState.texture3dTiles[nextX, nextZ]);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Gives one tile a new wall type and texture, and builds the map's faces afresh.
		/// </summary>
		public static void ChangeTile(Map3D map, int x, int z, short wallType, byte texture)
		{
			GameState.recalculating3dGeometry = true;
			GameState.wall3dTiles[x, z] = wallType;
			GameState.texture3dTiles[x, z] = texture;
			BuildGeometry(map);
			GameState.recalculating3dGeometry = false;
		}

		/// <summary>
		/// An open floor tile of the grid, which the player can stand on.
		/// </summary>
		public static bool TileIsPassable(int x, int z)
		{
			return x >= 0 && z >= 0 && x < 64 && z < 64 && GameState.wall3dTiles[x, z] == 0 && GameState.texture3dTiles[x, z] > 0;
		}

		/// <summary>
		/// A diagonal wall (types 5 and 6) fills only half its tile, so a diagonal step may pass it.
		/// </summary>
		public static bool TileIsDiagonal(int x, int z)
		{
			return x >= 0 && z >= 0 && x < 64 && z < 64 && (GameState.wall3dTiles[x, z] == 5 || GameState.wall3dTiles[x, z] == 6);
		}

		/// <summary>
		/// Furnishes the interior afresh: the trophies found stand in their cases and the crew in
		/// their bunks.
		/// </summary>
		public static void InitialiseStation()
		{
			GameState.entityCount3d = 0;
			UpdateInteriorShelves();
			UpdateInteriorQuarters();
		}

		/// <summary>
		/// Puts each crew member (an entity of their species) in their bunk: crew i lies at x 20 when
		/// i is even, else 18, and z 29 - 2 × (i / 2), as the walking prompt names them. The trophies
		/// in entities3d stay.
		/// </summary>
		public static void UpdateInteriorQuarters()
		{
			Entity3D[] entities = new Entity3D[GameState.entityCount3d + ProgramState.CREW_SIZE];
			int count = 0;

			for (int i = 0; i < GameState.entityCount3d; i++)
			{
				if (GameState.entities3d[i].type >= 240)
				{
					entities[count++] = GameState.entities3d[i];
				}
			}

			for (int i = 0; i < ProgramState.CREW_SIZE; i++)
			{
				if (GameState.crew[i, 0] > 0)
				{
					entities[count++] = new Entity3D(i % 2 == 0 ? 20 : 18, 29 - 2 * (i / 2), GameState.crew[i, 0]);
				}
			}

			GameState.entities3d = entities;
			GameState.entityCount3d = count;
		}

		/// <summary>
		/// Walls, windows, doors and consoles (wall types 1-4) are blocks.
		/// </summary>
		private static bool IsBlock(int x, int z)
		{
			return GameState.wall3dTiles[x, z] >= 1 && GameState.wall3dTiles[x, z] <= 4;
		}

		/// <summary>
		/// The node at corner (i, j), the south-west corner of tile (i, j), added the first time it
		/// is asked for. nodes holds each corner's node index + 1.
		/// </summary>
		private static int GetNode(Map3D map, int[,] nodes, int i, int j)
		{
			if (nodes[i, j] == 0)
			{
				map.AddNode(8 * i - 4, 8 * j - 4, i, j);
				nodes[i, j] = map.lastNode;
			}

			return nodes[i, j] - 1;
		}

		/// <summary>
		/// Puts the player on a waypoint, facing its way, with the camera already there.
		/// </summary>
		public static void Set3DToWaypoint(short waypoint)
		{
			GameState.player3dX = InteriorMap.INTERIOR_WAYPOINTS[waypoint, 0];
			GameState.player3dZ = InteriorMap.INTERIOR_WAYPOINTS[waypoint, 1];
			GameState.player3dDirection = InteriorMap.INTERIOR_WAYPOINTS[waypoint, 2];

			UpdateCamera();
		}

		/// <summary>
		/// Moves the camera straight to the player's tile and direction, where the movement and turn
		/// timers would otherwise ease it.
		/// </summary>
		public static void UpdateCamera()
		{
			GameState.camera3dX = 8 * GameState.player3dX;
			GameState.camera3dZ = 8 * GameState.player3dZ;
			GameState.camera3dAngleY = 45 * GameState.player3dDirection;
		}

		/// <summary>
		/// Puts the trophies found in the ready room's trophy cases: collectible 240 + i stands in
		/// the i-th case tile of the layout, row by row. The other things in entities3d stay.
		/// </summary>
		public static void UpdateInteriorShelves()
		{
			Entity3D[] entities = new Entity3D[GameState.entityCount3d + Collectible.SIZE];
			int count = 0;

			for (int i = 0; i < GameState.entityCount3d; i++)
			{
				if (!IsTrophyCase(GameState.entities3d[i].tileX, GameState.entities3d[i].tileZ))
				{
					entities[count++] = GameState.entities3d[i];
				}
			}

			int slot = 0;

			for (int row = 0; row < InteriorMap.INTERIOR_LAYOUT.Length; row++)
			{
				for (int x = 0; x < InteriorMap.INTERIOR_LAYOUT[row].Length; x++)
				{
					if (IsTrophyCase(x, InteriorMap.LAYOUT_TOP_Z - row))
					{
						if (slot < Collectible.SIZE && AttributeUtil.Contains(GameState.collectibles, (byte)(240 + slot)))
						{
							entities[count++] = new Entity3D(x, InteriorMap.LAYOUT_TOP_Z - row, (byte)(240 + slot));
						}
						slot++;
					}
				}
			}

			GameState.entities3d = entities;
			GameState.entityCount3d = count;
		}

		private static bool IsTrophyCase(int x, int z)
		{
			int row = InteriorMap.LAYOUT_TOP_Z - z;
			return row >= 0 && row < InteriorMap.INTERIOR_LAYOUT.Length && x >= 0 && x < InteriorMap.INTERIOR_LAYOUT[row].Length && InteriorMap.INTERIOR_LAYOUT[row][x] == 't';
		}
	}
}
