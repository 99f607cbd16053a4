/*
 * Checks the map rules of Entity directly, with no generated cosmos: bounds-checked tile access,
 * the map sizes per body type including the far side of bodies that can flip, the serialised line
 * read back, the clear tile after the oxorine share is counted, and the yard flood fill used by
 * collecting and placing.
 */
using Game;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The rules of a body's map that the body view, the machines and the ships rest on.
	/// </summary>
	public class EntityTests
	{
		[Fact]
		public void SafeAccessorsReadZeroAndIgnoreWritesOutsideTheMap()
		{
			// A type 1 body has a 64 by 32 map, so column 64 and row 32 are the first indices
			// outside it.
			Entity rocks = new Entity("Rocks", 1, 0, 100, 0, 0);
			rocks.SetGround(-1, 0, 5);
			rocks.SetAir(64, 0, 5);
			rocks.SetAir(0, 32, 5);
			rocks.SetAir(63, 31, 7);

			Assert.Equal(0, rocks.GetGround(-1, 0));
			Assert.Equal(0, rocks.GetAir(64, 0));
			Assert.Equal(0, rocks.GetAir(0, 32));
			Assert.Equal(7, rocks.GetAir(63, 31));
		}

		/// <summary>
		/// Each row gives a type, whether it can flip, the full width, the editable width and the
		/// depth. A flipping body is twice its editable width wide; the others are not.
		/// </summary>
		[Theory]
		[InlineData(3, true, 256, 128, 64)]
		[InlineData(2, true, 128, 64, 32)]
		[InlineData(12, true, 64, 32, 16)]
		[InlineData(4, false, 128, 128, 64)]
		[InlineData(1, false, 64, 64, 32)]
		[InlineData(7, false, 64, 64, 32)]
		public void RoundBodiesKeepTheirFarSideBesideTheNearSide(int type, bool canFlip, int width, int editableWidth, int depth)
		{
			Entity body = new Entity("Body", (byte)type, 0, 100, 0, 0);

			Assert.Equal(canFlip, body.CanFlip());
			Assert.Equal(width, body.GetWidth());
			Assert.Equal(editableWidth, body.GetEditableWidth());
			Assert.Equal(depth, body.GetEditableDepth());
			// The last far-side cell is on the map.
			body.SetAirRaw(width - 1, depth - 1, 9);
			Assert.Equal(9, body.GetAir(width - 1, depth - 1));
		}

		[Fact]
		public void SerialisedEntityReadsBackWithItsNameTypeAndTiles()
		{
			// The name holds a comma, a colon and a non-ASCII letter, checking that these survive
			// the line format.
			Entity planet = new Entity("Grog, the second: ß", 3, 2, 120, 45, 1);
			planet.SetGroundRaw(200, 10, 99);
			planet.SetAirRaw(5, 5, 105);
			planet.visited = true;

			string line = planet.Serialise();
			Assert.StartsWith("entity:", line);
			Assert.EndsWith("\n", line);

			// The constructor takes the line without its "entity:" prefix and newline, as the save
			// reader would.
			Entity loaded = new Entity(line.Substring("entity:".Length).TrimEnd('\n'));
			Assert.Equal("Grog, the second: ß", loaded.name);
			Assert.Equal(3, loaded.type);
			Assert.Equal(2, loaded.subType);
			Assert.Equal(1, loaded.flag);
			Assert.Equal(120, loaded.distance);
			Assert.Equal(45, loaded.angle);
			// It is read back on its orbit, not at the system's centre.
			Assert.Equal((84, -42), (loaded.x, loaded.z));
			Assert.True(loaded.visited);
			Assert.Equal(99, loaded.GetGroundRaw(200, 10));
			Assert.Equal(105, loaded.GetAirRaw(5, 5));
		}

		[Fact]
		public void ClearTileBecomesOxorineOnlyPastTheThreshold()
		{
			Entity moon = new Entity("Moon", 2, 0, 100, 0, 0);
			// Ten cells get ground and seven of them get air 15, giving 70 percent, which leaves
			// the clear tile at 0.
			for (int x = 0; x < 10; x++)
			{
				moon.SetGroundRaw(x, 0, 98);
				if (x < 7) { moon.SetAirRaw(x, 0, 15); }
			}

			moon.UpdateClearTile();
			Assert.Equal(70, moon.transientOxorineConversionPercentage);
			Assert.Equal(0, moon.GetClearTile());
			Assert.False(moon.HasAtmosphere());

			// Nine of ten gives 90 percent, enough for 15 to become the clear tile, so the
			// threshold lies above 70.
			moon.SetAirRaw(7, 0, 15);
			moon.SetAirRaw(8, 0, 15);
			moon.UpdateClearTile();
			Assert.Equal(15, moon.GetClearTile());
			Assert.True(moon.HasAtmosphere());
		}

		[Fact]
		public void YardSearchCollectsOnlyTheConnectedPatchOnYardGround()
		{
			Entity rocks = new Entity("Rocks", 1, 0, 100, 0, 0);
			for (int x = 0; x < 10; x++)
			{
				rocks.SetGroundRaw(x, 5, 109);
			}
			// A patch of four at x 0-3, a gap at 4-5, a second patch at 6-7, and a copy off the
			// yard below x 2.
			for (int x = 0; x < 8; x++)
			{
				if (x != 4 && x != 5) { rocks.SetAirRaw(x, 5, 20); }
			}
			rocks.SetGroundRaw(2, 6, 98);
			rocks.SetAirRaw(2, 6, 20);

			GameUtil.ResetFloodFill();
			GameState.transientResourceCount = 0;
			// The fill starts at (1,5) looking for 20. It takes x 0 to 3, stops at the gap, and
			// skips (2,6) because that cell's ground is not 109.
			GameUtil.SearchYardForResource(rocks, 1, 5, 20, 0);

			Assert.Equal(4, GameState.transientResourceCount);
			for (int x = 0; x < 4; x++)
			{
				Assert.Equal(0, rocks.GetAir(x, 5));
			}
			Assert.Equal(20, rocks.GetAir(6, 5));
			Assert.Equal(20, rocks.GetAir(7, 5));
			Assert.Equal(20, rocks.GetAir(2, 6));

			// A machine beside the yard places into the nearest free yard cell.
			rocks.SetGroundRaw(10, 5, 98);
			rocks.SetAirRaw(10, 5, 105);
			GameUtil.ResetFloodFill();
			GameState.lastFilledX = -1;
			GameState.lastFilledZ = -1;
			// Searching from the machine at (10,5) finds (9,5), the nearest yard cell with empty
			// air.
			GameUtil.FindLocationToPlace(rocks, 10, 5, 109);
			Assert.Equal(9, GameState.lastFilledX);
			Assert.Equal(5, GameState.lastFilledZ);
		}
	}
}
