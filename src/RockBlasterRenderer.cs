/*
 * Paints the rock, shot and ship state that RockBlasterProcessor keeps in MiniGameUtil in one pass
 * per call, keeping no state of its own.
 */
namespace Game.RockBlaster
{
	/// <summary>
	/// Draws Rock Blaster over the whole screen: the field in the middle, each cell two columns
	/// wide, with the score above it and the keys below.
	/// </summary>
	class RockBlasterRenderer
	{
		public void Draw()
		{
			// Centres a field that is twice ROCK_BLASTER_WIDTH columns wide: with a width of 10
			// and midScreenX 40, it spans columns 30 to 49.
			int left = ProgramState.midScreenX - MiniGameUtil.ROCK_BLASTER_WIDTH;
			int top = ProgramState.midScreenY - MiniGameUtil.ROCK_BLASTER_HEIGHT / 2;

			Graphics2D.DrawBox(0, 0, 0, ProgramState.screenWidth - 1, ProgramState.screenHeight - 1);
			// Each box paints over the one before, so this frame one cell larger, then refilled
			// inside, leaves a one-cell border.
			Graphics2D.DrawBox(8, left - 1, top - 1, left + 2 * MiniGameUtil.ROCK_BLASTER_WIDTH, top + MiniGameUtil.ROCK_BLASTER_HEIGHT);
			Graphics2D.DrawBox(0, left, top, left + 2 * MiniGameUtil.ROCK_BLASTER_WIDTH - 1, top + MiniGameUtil.ROCK_BLASTER_HEIGHT - 1);

			for (int x = 0; x < MiniGameUtil.ROCK_BLASTER_WIDTH; x++)
			{
				for (int y = 0; y < MiniGameUtil.ROCK_BLASTER_HEIGHT; y++)
				{
					if (MiniGameUtil.rockBlasterRocks[x, y]) Graphics2D.DrawColouredText("▓▓", 6, left + 2 * x, top + y);
					// HitRocks clears any cell holding both, so at most one of these normally
					// shows.
					if (MiniGameUtil.rockBlasterShots[x, y]) Graphics2D.DrawColouredText("||", 14, left + 2 * x, top + y);
				}
			}

			// Drawn after the field, so the ship covers a rock on the bottom row.
			Graphics2D.DrawColouredText("/\\", 11, left + 2 * MiniGameUtil.rockBlasterShipX, top + MiniGameUtil.ROCK_BLASTER_HEIGHT - 1);

			Graphics2D.DrawCentreText(ProgramState.language.GetText("rockBlaster"), ProgramState.midScreenX, top - 4);
			Graphics2D.DrawCentreText(ProgramState.language.GetText("rockBlasterScore", MiniGameUtil.rockBlasterScore, MiniGameUtil.rockBlasterLives, GameState.rockBlasterHighScore), ProgramState.midScreenX, top - 2);
			Graphics2D.DrawCentreText(ProgramState.language.GetText("rockBlasterHelp"), ProgramState.midScreenX, top + MiniGameUtil.ROCK_BLASTER_HEIGHT + 1);

			// With no lives left, the processor waits for Space or Enter to reset the game.
			if (MiniGameUtil.rockBlasterLives == 0)
			{
				Graphics2D.DrawCentreText(ProgramState.language.GetText("rockBlasterStart"), ProgramState.midScreenX, ProgramState.midScreenY);
			}
		}
	}
}
