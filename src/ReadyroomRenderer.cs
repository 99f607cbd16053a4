namespace Game
{
	/// <summary>
	/// Draws the ready room: the 16 trophy cases, collectibles 240 to 255 in two rows of 8 with
	/// 8-15 on top (up and down swap the rows), the cursor on lookingAtCollectible, and the info
	/// of a trophy.
	/// </summary>
	class ReadyroomRenderer
	{
		public void Draw()
		{
			DrawTrophies();

			if (ProgramState.showUi)
			{
				DrawUi();
			}
		}

		private void DrawTrophies()
		{
			Graphics2D.DrawRoundedBox(8, 2, 6, ProgramState.screenWidth - 3, 29);
			Graphics2D.DrawRoundedBox(0, 3, 7, ProgramState.screenWidth - 4, 28);
			Graphics2D.DrawText(ProgramState.language.GetText("sdarsReadyroom"), 5, 7);

			for (int i = 0; i < Collectible.SIZE; i++)
			{
				byte id = (byte)(240 + i);
				int x = 4 + (i % 8) * 15;
				int y = i < 8 ? 18 : 9;

				if (GameState.lookingAtCollectible == i)
				{
					Graphics2D.DrawRoundedBox(8, x, y, x + 14, y + 7);
				}

				// A case still empty shows a question mark.
				if (AttributeUtil.Contains(GameState.collectibles, id))
				{
					ImageDrawUtil.DrawImage(Resource.items[id], x, y + 1);
					Graphics2D.DrawCharacter(Constant.AIR_FRONT_COLOURS[id], Constant.AIR_CHARACTERS[id], x + 7, y + 4);
				}
				else
				{
					Graphics2D.DrawCharacter(Colour.darkGrey, '?', x + 7, y + 4);
				}
			}

			byte chosen = (byte)(240 + GameState.lookingAtCollectible);
			Graphics2D.DrawCentreText(AttributeUtil.Contains(GameState.collectibles, chosen) ? ProgramState.language.GetTileName(chosen) : "?", ProgramState.midScreenX, 27);
		}

		private void DrawUi()
		{
			if (GameState.showInfoForTile > -1)
			{
				Graphics2D.DrawMultilineButton(ProgramState.language.GetTileInfo(GameState.showInfoForTile), ProgramState.actionInterfaceColour, 20, 31, 2);
				Graphics2D.DrawText(ProgramState.language.GetTileName(GameState.showInfoForTile), 22, 31);
			}

			SdarsDrawUtil.DrawMenu(Sdars.READYROOM_CONTEXT_MENU, 0, ProgramState.screenHeight, false, false, false);
			SdarsDrawUtil.DrawMenu(Sdars.ROOM_GENERAL_MENU, ProgramState.screenWidth - 1, ProgramState.screenHeight, false, true, false);
			Graphics2D.DrawButton(ProgramState.language.GetText("moveHelp"), ProgramState.actionInterfaceColour, 20, ProgramState.screenHeight - 3);
		}
	}
}
