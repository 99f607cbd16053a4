using Game;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The layout that walking and seeking rooms rest on.
	/// </summary>
	public class InteriorTests
	{
		private static void SetUpAt(byte entityType)
		{
			Program.Initialise();
			GameState.systems = new System[] { new System("Sol", 1, 0, 0, 0) { entities = new Entity[] { new Entity("Port", entityType, 0, 100, 0, 0) } } };
			GameState.inSystem = 0;
			GameState.inEntity = 0;
			InteriorUtil.SetUp3DInterior();
		}

		private static bool Open(int x, int z)
		{
			return GameState.wall3dTiles[x, z] == 0 && GameState.texture3dTiles[x, z] > 0;
		}

		[Fact]
		public void EveryRouteReachesItsWaypointOverOpenTiles()
		{
			SetUpAt(7);
			int count = InteriorMap.INTERIOR_WAYPOINTS.GetLength(0);

			for (int from = 0; from < count; from++)
			{
				for (int to = 0; to < count; to++)
				{
					int at = from;
					int x = InteriorMap.INTERIOR_WAYPOINTS[from, 0];
					int z = InteriorMap.INTERIOR_WAYPOINTS[from, 1];

					for (int hops = 0; at != to; hops++)
					{
						Assert.True(hops < count, from + " to " + to);
						at = InteriorMap.INTERIOR_NAV_ROUTES[at, to];

						// Step as seeking does: x and z each one tile nearer at a time.
						while (x != InteriorMap.INTERIOR_WAYPOINTS[at, 0] || z != InteriorMap.INTERIOR_WAYPOINTS[at, 1])
						{
							x += global::System.Math.Sign(InteriorMap.INTERIOR_WAYPOINTS[at, 0] - x);
							z += global::System.Math.Sign(InteriorMap.INTERIOR_WAYPOINTS[at, 1] - z);
							Assert.True(Open(x, z), from + " to " + to + " crosses " + x + "," + z);
						}
					}
				}
			}
		}

		[Fact]
		public void TheAirlockOpensOnlyAtAStarPortAndANewGameStandsOnTheBridge()
		{
			SetUpAt(3);
			Assert.False(Open(29, 32));
			Assert.True(GameState.spaceStationMap.lastFace > 0);

			GameState.player3dX = GameState.player3dZ = 0;
			GameUtil.SetRoom(Constant.BRIDGE);

			Assert.Equal(Constant.BRIDGE, GameState.room);
			Assert.True(Open(GameState.player3dX, GameState.player3dZ));
			Assert.Equal(4, GameState.player3dX);
			Assert.Equal(6, GameState.player3dDirection);
			Assert.Equal(8 * GameState.player3dX, GameState.camera3dX);
			Assert.Equal(270, GameState.camera3dAngleY);

			SetUpAt(7);
			Assert.True(Open(29, 32));
		}
	}
}
