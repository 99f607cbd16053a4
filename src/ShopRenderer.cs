/*
 * Draws a shop window when the UI is shown: a title, the player's chits, a six-row scrolling list
 * of the current menu's items with held amount and buy and sell prices, an image of the selected
 * item, key hints and the shop menu. Rows come from GameState.currentMenu around
 * GameState.menuChoice, and prices pass through GameUtil's adjust methods for the current entity.
 * The tile info box is drawn last, so it lies over the window.
 */
using Startron.Constants;
using Startron.Util;

namespace Game
{
	class ShopRenderer
	{
		public void Draw(string title)
		{
			if (ProgramState.showUi)
			{
				DrawShop(title);
				DrawTileInfo(20, 8);
			}
		}

		void DrawShop(string title)
		{
			Graphics2D.DrawRoundedBox(ProgramState.neutralInterfaceColour, ProgramState.midScreenX - 40, ProgramState.midScreenY - 10, ProgramState.midScreenX + 30, ProgramState.midScreenY + 12);

			Graphics2D.DrawText(
				title,
				ProgramState.midScreenX - 39,
				ProgramState.midScreenY - 9);

			Graphics2D.DrawColouredRightText(
				ProgramState.language.GetText("chits") + ": ¢" + GameState.chits,
				(short)TermColor.Green,
				ProgramState.midScreenX + 28,
				ProgramState.midScreenY - 9);

			// The buy and sell headers right-align at the same x as their price columns below; the
			// first header sits over the held-amount column.
			Graphics2D.DrawRightText(
					ProgramState.language.GetText("you"),
					ProgramState.midScreenX + 14,
					ProgramState.midScreenY - 7);
			Graphics2D.DrawRightText(
					ProgramState.language.GetText("buy"),
					ProgramState.midScreenX + 22,
					ProgramState.midScreenY - 7);
			Graphics2D.DrawRightText(
					ProgramState.language.GetText("sell"),
					ProgramState.midScreenX + 28,
					ProgramState.midScreenY - 7);

			if (GameState.currentMenu != null)
			{
				// Offsets -2 to 3 give six rows two lines apart, from midScreenY - 6 to midScreenY
				// + 4; the chosen item is at offset 0, row midScreenY - 2, where the arrow is
				// drawn.
				for (int i = -2; i <= 3; i++)
				{
					// The index wraps in each direction, so with 4 items and choice 0, i = -2 gives
					// 2; the wrap repeats for a menu of fewer than three items.
					int pos = GameState.menuChoice + i;
					while (pos < 0)
					{
						pos += GameState.currentMenu.GetLength(0);
					}

					while (pos >= GameState.currentMenu.GetLength(0))
					{
						pos -= GameState.currentMenu.GetLength(0);
					}

					Graphics2D.DrawText(
						ProgramState.language.GetTileName((byte)GameState.currentMenu[pos].ItemId),
						ProgramState.midScreenX - 19,
						ProgramState.midScreenY - 2 + (i * 2));

					// A separator runs one line above each row except the top one.
					if (i > -2)
					{
						Graphics2D.DrawLine(
							(short)TermColor.White,
							ProgramState.midScreenX - 20, ProgramState.midScreenY - 3 + (i * 2),
							ProgramState.midScreenX + 28, ProgramState.midScreenY - 3 + (i * 2));
					}

					// The held amount is shown in green when it is above zero.
					int amount = InventoryUtil.GetAmount(GameState.inventory, (byte)GameState.currentMenu[pos].ItemId);

					Graphics2D.DrawColouredText(
							"x" + amount,
							(short)(amount > 0 ? TermColor.Green : TermColor.White),
							ProgramState.midScreenX + 9,
							ProgramState.midScreenY - 2 + (i * 2));

					// A negative price leaves that column blank for this item.
					if (GameState.currentMenu[pos].BuyPrice > -1)
					{
						Graphics2D.DrawRightText(
							"¢" + GameUtil.AdjustBuyPrice(GameState.currentMenu[pos].BuyPrice, GameState.inEntity),
							ProgramState.midScreenX + 22,
							ProgramState.midScreenY - 2 + (i * 2));
					}
					if (GameState.currentMenu[pos].SellPrice > -1)
					{
						Graphics2D.DrawRightText(
							"¢" + GameUtil.AdjustSellPrice(GameState.currentMenu[pos].SellPrice, GameState.inEntity),
							ProgramState.midScreenX + 28,
							ProgramState.midScreenY - 2 + (i * 2));
					}
				}

				Graphics2D.DrawCharacter(
					(short)TermColor.Green,
					'→',
					ProgramState.midScreenX - 20,
					ProgramState.midScreenY - 2);
				// The selected item's image is drawn in a black box to the left of the list,
				// indexed directly by menuChoice rather than by a wrapped position.
				Graphics2D.DrawRoundedBox((short)TermColor.Black, ProgramState.midScreenX - 39, ProgramState.midScreenY - 5, ProgramState.midScreenX - 21, ProgramState.midScreenY + 3);
				ImageDrawUtil.DrawImage(
					Resource.items[GameState.currentMenu[GameState.menuChoice].ItemId],
					ProgramState.midScreenX - 38,
					ProgramState.midScreenY - 4);
			}

			// Vertical dividers separate the amount, buy and sell columns, spanning the header and
			// all list rows.
			Graphics2D.DrawLine(
				(short)TermColor.White,
				ProgramState.midScreenX + 8, ProgramState.midScreenY - 7,
				ProgramState.midScreenX + 8, ProgramState.midScreenY + 4);
			Graphics2D.DrawLine(
				(short)TermColor.White,
				ProgramState.midScreenX + 16, ProgramState.midScreenY - 7,
				ProgramState.midScreenX + 16, ProgramState.midScreenY + 4);
			Graphics2D.DrawLine(
				(short)TermColor.White,
				ProgramState.midScreenX + 23, ProgramState.midScreenY - 7,
				ProgramState.midScreenX + 23, ProgramState.midScreenY + 4);

			Graphics2D.DrawText(
					ProgramState.language.GetText("info"),
					ProgramState.midScreenX - 39,
					ProgramState.midScreenY + 6,
					'i');

			Graphics2D.DrawRightText(
				ProgramState.language.GetText("buyHelp"),
				ProgramState.midScreenX + 28,
				ProgramState.midScreenY + 6,
				' ');
			Graphics2D.DrawRightText(
				ProgramState.language.GetText("sellHelp"),
				ProgramState.midScreenX + 28,
				ProgramState.midScreenY + 7,
				'≤');

			// A rule under the key hints separates them from the leave hint.
			Graphics2D.DrawLine(
				(short)TermColor.White,
				ProgramState.midScreenX - 39, ProgramState.midScreenY + 8,
				ProgramState.midScreenX + 28, ProgramState.midScreenY + 8);
			Graphics2D.DrawRightText(
				ProgramState.language.GetText("leave"),
				ProgramState.midScreenX + 28,
				ProgramState.midScreenY + 10,
				'l');

			SdarsDrawUtil.DrawMenu(Sdars.SHOP_GENERAL_MENU, ProgramState.screenWidth - 1, ProgramState.screenHeight, false, true, false);
		}

		private void DrawTileInfo(int x, int y)
		{
			// Nothing is drawn while showInfoForTile is -1 or less; the tile name is written over
			// the box's top edge at x + 2.
			if (GameState.showInfoForTile > -1)
			{
				Graphics2D.DrawMultilineButton(ProgramState.language.GetTileInfo(GameState.showInfoForTile), ProgramState.actionInterfaceColour, x, y, 2);
				Graphics2D.DrawText(ProgramState.language.GetTileName(GameState.showInfoForTile), x + 2, y);
			}
		}
	}
}
