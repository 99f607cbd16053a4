namespace Game
{
	/// <summary>
	/// The inside of the ship and of a station: the tiles, the waypoints that the rooms are entered
	/// from, and the routes between them. Tile x runs east and z north; direction 0 faces +z and
	/// the directions turn clockwise in steps of 45 degrees.
	/// </summary>
	static class InteriorMap
	{
		/// <summary>
		/// The z of INTERIOR_LAYOUT's first row.
		/// </summary>
		public const int LAYOUT_TOP_Z = 45;
		/// <summary>
		/// One character a tile, drawn as the minimap shows it: the first row is z 45 and the last
		/// z 18, and the character at column x is tile x. The ship lies in x below 30 and the
		/// station east of its airlock door at (29, 32); every other tile is empty.
		/// </summary>
		public static readonly string[] INTERIOR_LAYOUT =
		{
			@"        ###                        %%%",
			@"       ##c##                       %,%",
			@"       #t.t#                       %,%",
			@"       #t.t#                       %,%",
			@"       #t.t############         %%%%,%%%%",
			@"       #t.t##s.ss.ss.s#         %c,,,,,c%",
			@"       #t.t##s.ss.ss.s#         %%%%,%%%%",
			@"       #t.t##s.ss.ss.s#            %,%",
			@"       #t.t##s.ss.ss.s#         %%%%,%",
			@"       #t.t##s.ss.ss.s###       %c,,,%",
			@"   ######.###c.......##c#       %%%%,%",
			@"  ##/...#.# #####.#####.#          %,%",
			@"  #o....#.#######.#####.######%%%%%%,%",
			@"  #c.........................D,,,,,,,%",
			@"  #o....####.######.######.###%%%%%%,%",
			@"  ##\...#  #.#   ##.##   #.#       %,%",
			@"   ######  #.#   #b.b#   #.#    %%%%,%%%%",
			@"           #c#   ##.##   #.#    %c,,,,,c%",
			@"           ###   #b.b# ###.###  %%%%,%%%%",
			@"                 ##.## #.....#     %,%",
			@"                 #b.b# #.....#  %%%%,%%%%",
			@"                 ##c## #.....#  %c,,,,,c%",
			@"                  ###  #.....#  %%%%,%%%%",
			@"                       ###c###     %,%",
			@"                         ###       %,%",
			@"                                   %,%",
			@"                                   %,%",
			@"                                   %%%"
		};

		/// <summary>
		/// What each layout character stands for: its wall type (GameState.wall3dTiles) and its
		/// texture (GameState.texture3dTiles, an index into Resource.wallTextures).
		/// Wall types: 0 none (a floor, or nothing where the texture is 0); 1 wall, 2 window, 3 door,
		/// 4 console, which are blocks with a face toward each open neighbour; 5 and 6 diagonals,
		/// one face from the south-west to the north-east corner or from the north-west to the
		/// south-east corner; 7 crew bunk, 8 trophy case and 11 cargo shelving, open alcoves that
		/// can't be walked into. Textures: 0 none, 1 window (see-through), 2 ship, 3 station,
		/// 4 console, 5 door, 6 the hidden panel that InteriorProcessor's magic tile shows.
		/// </summary>
		public const string LEGEND = " .,#%oDc/\\bts";
		public static readonly byte[] LEGEND_WALL_TYPES = { 0, 0, 0, 1, 1, 2, 3, 4, 5, 6, 7, 8, 11 };
		public static readonly byte[] LEGEND_TEXTURES = { 0, 2, 3, 2, 3, 1, 5, 4, 2, 2, 2, 2, 2 };

		/// <summary>
		/// {x, z, facing}. Standing on a waypoint and facing its way enters its room. 0-22 lie in the
		/// ship and 23-40 in the station; the others are the corridor junctions between them.
		/// </summary>
		public static readonly byte[,] INTERIOR_WAYPOINTS =
		{
			{ 4, 32, 6 }, // 0 bridge
			{ 9, 32, 0 }, { 9, 35, 0 }, { 9, 39, 0 },
			{ 9, 43, 0 }, // 4 ready room
			{ 7, 32, 6 }, { 12, 32, 0 }, { 12, 30, 4 },
			{ 12, 29, 4 }, // 8 john
			{ 17, 32, 0 },
			{ 14, 35, 6 }, // 10 cargo bay
			{ 17, 35, 0 }, { 20, 35, 0 },
			{ 23, 34, 0 }, // 13 the ship's database
			{ 19, 32, 0 },
			{ 19, 25, 4 }, // 15 crew quarters
			{ 23, 32, 0 }, { 26, 32, 0 }, { 26, 29, 4 },
			{ 26, 23, 4 }, // 19 engineering
			{ 19, 29, 4 }, { 26, 26, 4 },
			{ 28, 32, 2 }, // 22 the airlock, the way out
			{ 31, 32, 2 }, { 36, 32, 0 }, { 36, 36, 0 },
			{ 34, 36, 6 }, // 26 shop
			{ 36, 40, 0 },
			{ 38, 40, 2 }, // 28 bar
			{ 36, 44, 0 }, { 36, 28, 4 }, { 36, 24, 4 }, { 36, 20, 4 },
			{ 34, 40, 6 }, // 33 bank
			{ 33, 32, 2 },
			{ 34, 24, 6 }, // 35 scrapyard
			{ 36, 42, 0 },
			{ 38, 24, 2 }, // 37 black market
			{ 36, 22, 4 },
			{ 38, 28, 2 }, // 39 administration
			{ 34, 28, 6 }  // 40 the station's database
		};

		/// <summary>
		/// The pairs of waypoints joined by a straight run of open tiles.
		/// </summary>
		private static readonly byte[,] INTERIOR_LINKS =
		{
			{ 0, 5 }, { 5, 1 }, { 1, 2 }, { 2, 3 }, { 3, 4 }, { 1, 6 }, { 6, 7 }, { 7, 8 }, { 6, 9 }, { 9, 11 },
			{ 11, 10 }, { 11, 12 }, { 9, 14 }, { 14, 20 }, { 20, 15 }, { 14, 16 }, { 16, 13 }, { 16, 17 }, { 17, 18 }, { 18, 21 },
			{ 21, 19 }, { 17, 22 }, { 22, 23 }, { 23, 34 }, { 34, 24 }, { 24, 25 }, { 25, 26 }, { 25, 27 }, { 27, 28 }, { 27, 33 },
			{ 27, 36 }, { 36, 29 }, { 24, 30 }, { 30, 40 }, { 30, 39 }, { 30, 31 }, { 31, 35 }, { 31, 37 }, { 31, 38 }, { 38, 32 }
		};

		/// <summary>
		/// [from, to]: the next waypoint on the shortest way, and [i, i] = i.
		/// </summary>
		public static readonly short[,] INTERIOR_NAV_ROUTES = GetRoutes();

		/// <summary>
		/// Floyd-Warshall over the links, a link's length being its number of steps.
		/// </summary>
		private static short[,] GetRoutes()
		{
			int count = INTERIOR_WAYPOINTS.GetLength(0);
			int[,] distance = new int[count, count];
			short[,] next = new short[count, count];

			for (int i = 0; i < count; i++)
			{
				for (int j = 0; j < count; j++)
				{
					distance[i, j] = i == j ? 0 : int.MaxValue / 2;
					next[i, j] = (short)i;
				}
			}

			for (int l = 0; l < INTERIOR_LINKS.GetLength(0); l++)
			{
				int a = INTERIOR_LINKS[l, 0];
				int b = INTERIOR_LINKS[l, 1];
				int steps = global::System.Math.Max(global::System.Math.Abs(INTERIOR_WAYPOINTS[a, 0] - INTERIOR_WAYPOINTS[b, 0]), global::System.Math.Abs(INTERIOR_WAYPOINTS[a, 1] - INTERIOR_WAYPOINTS[b, 1]));
				distance[a, b] = distance[b, a] = steps;
				next[a, b] = (short)b;
				next[b, a] = (short)a;
			}

			for (int k = 0; k < count; k++)
			{
				for (int i = 0; i < count; i++)
				{
					for (int j = 0; j < count; j++)
					{
						if (distance[i, k] + distance[k, j] < distance[i, j])
						{
							distance[i, j] = distance[i, k] + distance[k, j];
							next[i, j] = next[i, k];
						}
					}
				}
			}

			return next;
		}
	}
}
