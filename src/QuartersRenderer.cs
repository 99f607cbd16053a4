namespace Game
{
	/// <summary>
	/// Draws the crew quarters: a card for each of the 6 crew slots in 2 columns, slots 0 and 1 at
	/// the bottom (up adds 2), the chosen one (selectedCrewMember) highlighted, and the info of a
	/// crew position (showInfoForCrew).
	/// </summary>
	class QuartersRenderer
	{
		public void Draw()
		{
			DrawCrew();

			if (ProgramState.showUi)
			{
				DrawUi();
			}
		}

		private void DrawCrew()
		{
			Graphics2D.DrawText(ProgramState.language.GetText("sdarsQuarters"), ProgramState.midScreenX - 42, 5);

			for (int i = 0; i < ProgramState.CREW_SIZE; i++)
			{
				int x = i % 2 == 0 ? ProgramState.midScreenX - 42 : ProgramState.midScreenX + 2;
				int y = 6 + (2 - i / 2) * 9;

				Graphics2D.DrawRoundedBox(GameState.selectedCrewMember == i ? ProgramState.actionInterfaceColour : ProgramState.neutralInterfaceColour, x, y, x + 40, y + 8);
				Graphics2D.DrawRoundedBox(0, x + 1, y + 1, x + 39, y + 7);

				// A slot is filled when it has a species.
				if (GameState.crew[i, 0] > 0)
				{
					ImageDrawUtil.DrawCharacterFrame(GameState.crewFrames[i], x + 3, y + 2);
					Graphics2D.DrawText(LanguageUtil.GetCrewName(GameState.crew[i, 0], GameState.crew[i, 1]), x + 12, y + 3);
				}
				else
				{
					Graphics2D.DrawColouredText(ProgramState.language.GetText("emptyBunk"), Colour.darkGrey, x + 12, y + 3);
				}
			}
		}

		private void DrawUi()
		{
			if (GameState.showInfoForCrew > -1)
			{
				Graphics2D.DrawMultilineButton(ProgramState.language.GetText("crewPositionInfo" + GameState.showInfoForCrew), ProgramState.actionInterfaceColour, ProgramState.midScreenX - 30, 35, 2);
				Graphics2D.DrawText(ProgramState.language.GetText("crewPosition" + GameState.showInfoForCrew), ProgramState.midScreenX - 28, 35);
			}

			SdarsDrawUtil.DrawMenu(Sdars.QUARTERS_CONTEXT_MENU, 0, ProgramState.screenHeight, false, false, false);
			SdarsDrawUtil.DrawMenu(Sdars.ROOM_GENERAL_MENU, ProgramState.screenWidth - 1, ProgramState.screenHeight, false, true, false);
			Graphics2D.DrawButton(ProgramState.language.GetText("moveHelp"), ProgramState.actionInterfaceColour, 20, ProgramState.screenHeight - 3);
		}
	}
}
