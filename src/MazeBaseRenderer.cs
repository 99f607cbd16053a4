namespace Game.MazeBase
{
	/// <summary>
	/// Draws Maze Base over the whole screen as a map of the tiles seen so far (fogMap3d), each
	/// tile two columns wide with north up, and the player as an arrow.
	/// </summary>
	class MazeBaseRenderer
	{
		public void Draw()
		{
			int left = ProgramState.midScreenX - MiniGameUtil.MAZE_BASE_SIZE;
			int top = ProgramState.midScreenY - MiniGameUtil.MAZE_BASE_SIZE / 2;

			Graphics2D.DrawBox(0, 0, 0, ProgramState.screenWidth - 1, ProgramState.screenHeight - 1);

			for (int x = 0; x < MiniGameUtil.MAZE_BASE_SIZE; x++)
			{
				for (int z = 0; z < MiniGameUtil.MAZE_BASE_SIZE; z++)
				{
					if (GameState.fogMap3d[x, z])
					{
						short wall = GameState.wall3dTiles[x, z];
						Graphics2D.DrawColouredText(wall == 0 ? " ·" : "██", (short)(wall == 3 ? 14 : wall == 0 ? 8 : 3), left + 2 * x, top + MiniGameUtil.MAZE_BASE_SIZE - 1 - z);
					}
				}
			}

			Graphics2D.DrawColouredText(Graphics2D.GetArrow8(GameState.player3dDirection).ToString(), 15, left + 2 * GameState.player3dX + 1, top + MiniGameUtil.MAZE_BASE_SIZE - 1 - GameState.player3dZ);

			Graphics2D.DrawCentreText(ProgramState.language.GetText("mazeBase"), ProgramState.midScreenX, top - 4);
			Graphics2D.DrawCentreText(ProgramState.language.GetText("mazeBaseSteps", MiniGameUtil.mazeBaseSteps), ProgramState.midScreenX, top - 2);
			Graphics2D.DrawCentreText(ProgramState.language.GetText(MiniGameUtil.mazeBaseFinished ? "mazeBaseDone" : "mazeBaseHelp"), ProgramState.midScreenX, top + MiniGameUtil.MAZE_BASE_SIZE + 1);
		}
	}
}
