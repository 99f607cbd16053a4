/*
 * Draws the cargo bay screen: a framed grid of 30 inventory slots, five per row, each showing its
 * item's image, with the selected slot boxed. When the UI is shown it adds a label for the
 * selected slot, optional tile info, two menus, a move hint and transmissions. Everything is read
 * from GameState and ProgramState, and nothing is changed here.
 */
using Startron.Constants;
using Startron.Util;

namespace Game
{
	class CargoBayRenderer
	{
		public void Draw()
		{
			DrawCargoBay();

			if (ProgramState.showUi)
			{
				DrawUi();
			}
		}

		void DrawCargoBay()
		{
			// The two rounded boxes form the bay's frame, and the second is drawn inside the
			// first.
			Graphics2D.DrawRoundedBox(8, 12, 5, ProgramState.screenWidth - 12, ProgramState.screenHeight - 9);
			Graphics2D.DrawRoundedBox(0, 14, 6, ProgramState.screenWidth - 14, ProgramState.screenHeight - 10);

			// Slot i sits at column i % 5 and row i / 5, 18 cells apart across and 7 down; for i =
			// 7 that is column 2, row 1, so x = 52 and the selection box spans 52,15 to 68,21.
			for (int i = 0; i < 30; i++)
			{
				// Column 0 of a slot holds the item id and column 1 the count; a slot with id 0 or
				// a count of zero or less is drawn as empty.
				if (GameState.inventory[i, 0] != 0 && GameState.inventory[i, 1] > 0)
				{
					if (GameState.cargoChoice == i)
					{
						Graphics2D.DrawRoundedBox(8, 16 + (i % 5) * 18, 8 + (i / 5) * 7, 32 + (i % 5) * 18, 14 + (i / 5) * 7);
						// The selected item's image sits one row higher than the others, and one
						// more while flashing or when it is the picked-up slot.
						ImageDrawUtil.DrawImage(
							Resource.items[GameState.inventory[i, 0]],
							16 + (i % 5) * 18,
							(ProgramState.flash || GameState.pickedUpCargo == i ? 6 : 7) + (i / 5) * 7
						);
					}
					else
					{
						ImageDrawUtil.DrawImage(
							Resource.items[GameState.inventory[i, 0]],
							16 + (i % 5) * 18,
							(GameState.pickedUpCargo == i ? 6 : 8) + (i / 5) * 7
						);
					}
				}
				else if (GameState.cargoChoice == i)
				{
					Graphics2D.DrawRoundedBox(8, 16 + (i % 5) * 18, 8 + (i / 5) * 7, 32 + (i % 5) * 18, 14 + (i / 5) * 7);
				}
			}
		}

		void DrawUi()
		{
			DrawCargoLabel();
			DrawCargoInfo(32, 1);

			SdarsDrawUtil.DrawMenu(Sdars.CARGO_BAY_CONTEXT_MENU, 0, ProgramState.screenHeight, false, false, false);
			SdarsDrawUtil.DrawMenu(Sdars.ROOM_GENERAL_MENU, ProgramState.screenWidth - 1, ProgramState.screenHeight, false, true, false);
			DrawControlsHelp(20, ProgramState.screenHeight - 3);
			
			UiDrawUtil.DrawTransmissions(ProgramState.midScreenX - 13, -1);
		}

		private void DrawCargoInfo(int x, int y)
		{
			if (GameState.showInfoForTile > -1)
			{
				Graphics2D.DrawMultilineButton(ProgramState.language.GetTileInfo(GameState.showInfoForTile), ProgramState.actionInterfaceColour, x, y, 2);
				Graphics2D.DrawText(ProgramState.language.GetTileName(GameState.showInfoForTile), x + 2, y);
			}
		}

		private void DrawCargoLabel()
		{
			string blankText = ProgramState.language.GetText("noCargo");
			if (GameState.inventory[GameState.cargoChoice, 0] != 0 && GameState.inventory[GameState.cargoChoice, 1] > 0)
			{
				blankText = ProgramState.language.GetTileName((byte)GameState.inventory[GameState.cargoChoice, 0]) + " (x" + GameState.inventory[GameState.cargoChoice, 1].ToString() + ")";
			}
			// The label is centred over its slot's column by shifting left half the text length.
			Graphics2D.DrawButton(blankText, ProgramState.neutralInterfaceColour, 16 + ((int)GameState.cargoChoice % 5) * 18 - (blankText.Length / 2), 2 + ((int)GameState.cargoChoice / 5) * 7, 3);
		}

		private void DrawControlsHelp(int x, int y)
		{
			Graphics2D.DrawButton(ProgramState.language.GetText("moveHelp"), ProgramState.actionInterfaceColour, x, y);
		}
	}
}
