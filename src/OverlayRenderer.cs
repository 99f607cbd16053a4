namespace Game
{
	/// <summary>
	/// What the game draws over every view: the captain's log, the message line, the autosave
	/// indicator, the tracked cargo, the F1 debug lines and the door that closes and opens
	/// between views.
	/// </summary>
	class OverlayRenderer
	{
		private const int LOG_WIDTH = 70;
		private const int LOG_ROWS = 16;

		public void Draw()
		{
			if (GameState.captainsLogOpen)
			{
				DrawCaptainsLog();
			}

			UiDrawUtil.DrawMessage(3);

			// An autosave runs while the game goes on.
			if (WriteUtil.saveThread.Status == global::System.Threading.Tasks.TaskStatus.Running)
			{
				Graphics2D.DrawRightText(ProgramState.language.GetText("saving"), ProgramState.screenWidth - 4, 1);
				UiDrawUtil.DrawSpinner(ProgramState.screenWidth - 3, 1);
			}

			// The cargo bay's tracked item, with how many the hold has, in the top corner.
			if (GameState.trackCargo > -1 && ProgramState.showUi)
			{
				Graphics2D.DrawRightText(ProgramState.language.GetText("tracking", ProgramState.language.GetTileName(GameState.trackCargo), InventoryUtil.GetAmount(GameState.inventory, (short)GameState.trackCargo)), ProgramState.screenWidth - 2, 0);
			}

			if (ProgramState.showDebug)
			{
				DrawDebug();
			}

			// With cinematics off the view changes behind no door.
			if (ProgramState.transitionStage != 0 && ProgramState.transitionCinematicsMode > 0)
			{
				DrawDoor();
			}
		}

		private void DrawCaptainsLog()
		{
			int x = ProgramState.midScreenX - LOG_WIDTH / 2;
			int y = ProgramState.midScreenY - LOG_ROWS / 2 - 2;

			Graphics2D.DrawRoundedBox(ProgramState.neutralInterfaceColour, x, y, x + LOG_WIDTH, y + LOG_ROWS + 3);
			Graphics2D.DrawText(ProgramState.language.GetText("captainsLog"), x + 2, y + 1);

			for (int i = 0; i < LOG_ROWS && GameState.captainsLogLine + i < ProgramState.MAX_CAPTAINS_LOG_LINES; i++)
			{
				Graphics2D.DrawText(GameState.captainsLog[GameState.captainsLogLine + i], x + 2, y + 3 + i);
			}
		}

		private void DrawDebug()
		{
			Graphics2D.DrawText("zoom " + GameState.zoom + " perspective " + GameState.perspective + " room " + GameState.room + " system " + GameState.inSystem + " entity " + GameState.inEntity, 1, 5);
			Graphics2D.DrawText("cosmos " + GameState.cosmosPosX + "," + GameState.cosmosPosZ + " system " + GameState.systemPosX + "," + GameState.systemPosZ + " body " + GameState.bodyPosX + "," + GameState.bodyPosZ, 1, 6);
			Graphics2D.DrawText("active tiles " + GameState.lastActiveTile + " story " + GameState.storyPoint + " clock " + GameState.cosmosClock + " detail " + GameState.detail3dLevel, 1, 7);
		}

		/// <summary>
		/// Two halves meet at mid-screen as transitionDoor grows, and part as it shrinks. The full
		/// cinematics add a striped edge to each half.
		/// </summary>
		private void DrawDoor()
		{
			int door = ProgramState.transitionDoor;

			Graphics2D.DrawBox(8, 0, 0, ProgramState.screenWidth, door - 1);
			Graphics2D.DrawBox(8, 0, ProgramState.screenHeight - door, ProgramState.screenWidth, ProgramState.screenHeight);

			if (ProgramState.transitionCinematicsMode > 1)
			{
				for (int x = 0; x < ProgramState.screenWidth; x++)
				{
					Graphics2D.DrawCharacter(14, x % 4 < 2 ? '▀' : ' ', x, door - 1);
					Graphics2D.DrawCharacter(14, x % 4 < 2 ? ' ' : '▄', x, ProgramState.screenHeight - door);
				}
			}
		}
	}
}
