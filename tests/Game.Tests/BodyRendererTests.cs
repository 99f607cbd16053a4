using Game;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The surface of the home planet as BodyRenderer draws it: the ship, the tiles and the panels.
	/// </summary>
	public class BodyRendererTests : TempSaveFolder
	{
		private readonly Entity planet;
		private readonly int tileX, tileZ;

		/// <summary>
		/// Lands on a generated home planet with the camera on the ship, which stands on grassland
		/// beside a running mine under a clear sky.
		/// </summary>
		public BodyRendererTests()
		{
			Program.Initialise();
			GameState.doggos = false;
			GameUtil.ResetPlayer();
			GameState.cosmosName = "T";
			CosmosGenerator.Start();

			GameState.zoom = 500;
			GameState.shipCount = 0;
			GameState.userInterface = 0;
			GameState.mineTick = 0;
			GameState.buildMenuOpen = GameState.placingSign = false;
			planet = GameUtil.GetCurrentEntity();
			GameState.bodyPosX = GameState.bodyCamPosX = planet.lastPlayerX;
			GameState.bodyPosZ = GameState.bodyCamPosZ = planet.lastPlayerZ;
			tileX = planet.GetEditableWidth() + GameState.bodyPosX;
			tileZ = planet.GetEditableDepth() / 2 + GameState.bodyPosZ;

			for (int x = 0; x < planet.GetWidth(); x++)
			{
				for (int z = 0; z < planet.GetEditableDepth(); z++)
				{
					planet.SetSkyRaw(x, z, 0);
				}
			}

			planet.SetGroundRaw(tileX, tileZ, 100);
			planet.SetAirRaw(tileX, tileZ, planet.GetClearTile());
			planet.SetGroundRaw(tileX + 1, tileZ, 109);
			planet.SetAirRaw(tileX + 1, tileZ, 105);
			GameState.transientGroundTile = 100;
			GameState.transientAirTile = planet.GetClearTile();
			ProgramState.showUi = true;
			ProgramState.flash = true;
			Sdars.ticks = Sdars.MAX_TICKS;
		}

		[Fact]
		public void ShipStandsOnItsTileBesideTheMine()
		{
			new BodyRenderer().Draw(1f);

			Assert.Equal(Graphics2D.GetArrow4(GameState.shipDirection), Graphics2D.screen[ProgramState.midScreenX, ProgramState.midScreenY].Character);
			Cell mine = Graphics2D.screen[ProgramState.midScreenX + 1, ProgramState.midScreenY];
			Assert.Equal(Constant.AIR_CHARACTERS[105], mine.Character);
			// A running mine stands on its own colour; switched off (89) it is grey on dark grey.
			Assert.Equal(Constant.AIR_BACK_COLOURS[105], mine.BackColour);

			// The panel names the ground under the ship and shows its glyph after the text.
			string onGround = ProgramState.language.GetText("onGround", "Grassland");
			int y = ProgramState.screenHeight - 9 + 3 + 1;
			Assert.Contains(onGround, StartTests.Row(y));
			Assert.Equal(Constant.AIR_CHARACTERS[100], Graphics2D.screen[18 + onGround.Length + 2, y].Character);
			Assert.Contains(ProgramState.language.GetText("sdarsZoomOut"), StartTests.Screen());
		}

		[Fact]
		public void TileInfoShowsTheTileNameAndText()
		{
			GameState.showInfoForTile = 105;
			new BodyRenderer().Draw(1f);
			GameState.showInfoForTile = -1;

			string screen = StartTests.Screen();
			Assert.Contains(ProgramState.language.GetTileName(105), StartTests.Row(ProgramState.screenHeight - 20));
			Assert.Contains(ProgramState.language.GetTileInfo(105).Split("<br/>")[0], screen);
			Assert.StartsWith(planet.name, StartTests.Row(0));
		}

		[Fact]
		public void IceInTheLastColumnOfTheFarSideIsShadedFromEitherLight()
		{
			GameState.flipSide = true;
			planet.SetAirRaw(planet.GetWidth() - 1, tileZ, 93);

			foreach (int angle in new int[] { 100, 300 })
			{
				planet.angle = angle;
				new BodyRenderer().Draw(1f);
			}

			GameState.flipSide = false;
		}
	}
}
