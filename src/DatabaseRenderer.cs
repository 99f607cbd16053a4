/*
 * Draws the database screen: a centred panel listing one page of lines from a localized table,
 * with a fade mask over the text and a page counter, plus a control hint and the general room menu
 * when the UI is shown. When the current entity is a pirate port and player3dZ is below 32, the
 * pirate table is used instead.
 */
using Startron.Constants;
using Startron.Util;

namespace Game
{
	class DatabaseRenderer
	{
		public void Draw()
		{
			DrawDatabase();

			if (ProgramState.showUi)
			{
				DrawUi();
			}
		}

		private void DrawDatabase()
		{
			System system = GameUtil.GetCurrentSystem();
			Entity entity = GameUtil.GetCurrentEntity(system);
			bool piratePort = GameUtil.IsEntityPiratePort(system, entity);

			if (ProgramState.showUi)
			{
				Graphics2D.DrawRoundedBox(ProgramState.actionInterfaceColour, ProgramState.midScreenX - 30, ProgramState.midScreenY - 10, ProgramState.midScreenX + 30, ProgramState.midScreenY + 10);
				Graphics2D.DrawText(
					ProgramState.language.GetText("database"),
					ProgramState.midScreenX - 29,
					ProgramState.midScreenY - 9);

				var database = (piratePort && GameState.player3dZ < 32) ? ProgramState.language.pirateDatabase : ProgramState.language.database;
				// Dimension 0 of the table is the page count and dimension 1 the lines per page;
				// the counter below shows databasePage + 1 out of the page count.
				for (int i = 0; i < database.GetLength(1); i++)
				{
					Graphics2D.DrawText(
						database[GameState.databasePage, i],
						ProgramState.midScreenX - 29,
						ProgramState.midScreenY - 7 + i);
				}

				// The 59 by 14 fade mask starts at the text's top-left corner; each true cell is
				// overwritten with a blank, hiding that part of the page.
				for (int i = 0; i < 59; i++)
				{
					for (int j = 0; j < 14; j++)
					{
						if (GameState.databaseFadeImage[i, j])
						{
							Graphics2D.DrawCharacterRaw(
								(short)TermColor.White,
								' ',
								ProgramState.midScreenX + i - 29, ProgramState.midScreenY + j - 7);
						}
					}
				}

				Graphics2D.DrawRightText(
					ProgramState.language.GetText("page", GameState.databasePage + 1, database.GetLength(0)),
					ProgramState.midScreenX + 28,
					ProgramState.midScreenY + 8);
			}
		}

		private void DrawUi()
		{
			DrawControlsHelp(18, ProgramState.screenHeight - 3);
			DrawGeneralControls(ProgramState.screenWidth - 1, ProgramState.screenHeight);
		}

		private void DrawControlsHelp(int x, int y)
		{
			Graphics2D.DrawButton(ProgramState.language.GetText("horizontalSelect"), ProgramState.actionInterfaceColour, x, y);
		}

		private void DrawGeneralControls(int x, int y)
		{
			SdarsDrawUtil.DrawMenu(Sdars.ROOM_GENERAL_MENU, x, y, false, true, false);
		}
	}
}
