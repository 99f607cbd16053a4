namespace Game.MazeBase
{
	/// <summary>
	/// Draws Maze Base over the whole screen: the maze in the interior's 3D view, with the steps
	/// taken and the keys.
	/// </summary>
	class MazeBaseRenderer
	{
		public void Draw()
		{
			Graphics2D.DrawBox(0, 0, 0, ProgramState.screenWidth - 1, ProgramState.screenHeight - 1);

			if (!GameState.recalculating3dGeometry)
			{
				Graphics3D.Render3D(GameState.spaceStationMap, false, -60, 32);
			}

			Graphics2D.DrawCentreText(ProgramState.language.GetText("mazeBase"), ProgramState.midScreenX, 1);
			Graphics2D.DrawCentreText(ProgramState.language.GetText("mazeBaseSteps", MiniGameUtil.mazeBaseSteps), ProgramState.midScreenX, 3);
			Graphics2D.DrawCentreText(ProgramState.language.GetText(MiniGameUtil.mazeBaseFinished ? "mazeBaseDone" : "mazeBaseHelp"), ProgramState.midScreenX, ProgramState.screenHeight - 2);
		}
	}
}
