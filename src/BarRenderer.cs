/*
 * Draws the bar interior: a TV with the scrolling GameState.headline is always drawn, and when
 * ProgramState.showUi is set an arcade button, either the trading panel or an active conversation,
 * and an optional tile info popup are layered on top. The bar's title and arcade game are picked
 * from GameState.inEntity, so different bars vary without extra data. The trading panel lists
 * GameState.currentMenu around GameState.menuChoice with owned counts and adjusted prices, while
 * the conversation view reads GameState.conversation and GameState.jobIndex. Nothing here changes
 * state, so those values must be kept valid by the code that sets them.
 */
namespace Game
{
    class BarRenderer
    {
        public void Draw()
        {
            this.DrawNews(2, 9);
            this.DrawUi();
        }

        private void DrawNews(int x, int y)
        {
            ImageDrawUtil.DrawImage(Resource.tv, x, y);
            ImageDrawUtil.DrawNewsAnchor(x + 10, y + 5);
            Graphics2D.DrawMarquee(GameState.headline, x + 5, y + 9, x + 20);
        }

        private void DrawUi()
        {
            if (ProgramState.showUi)
            {
                this.DrawArcadePrompt();

                if (GameState.conversation == null)
                {
                    // The title key cycles through six variants by entity number: inEntity 14
                    // gives 14 % 6 = 2 and the key bar2.
                    this.DrawShop(ProgramState.language.GetText("bar" + (GameState.inEntity % 6)));
                }
                else
                {
                    this.DrawConversation();
                }

                this.DrawTileInfo(20, 8);
            }
        }

        private void DrawArcadePrompt()
        {
            // Remainders 0 and 1 pick one of two arcade games; a remainder of 2, as with inEntity
            // 14, draws no arcade button.
            if (GameState.inEntity % 3 == 0)
            {
                Graphics2D.DrawButton(ProgramState.language.GetText("rockBlaster"), ProgramState.actionInterfaceColour, ProgramState.screenWidth - 25, ProgramState.midScreenY - 13, 0, 'a');
            }
            else if (GameState.inEntity % 3 == 1)
            {
                Graphics2D.DrawButton(ProgramState.language.GetText("mazeBase"), ProgramState.actionInterfaceColour, ProgramState.screenWidth - 25, ProgramState.midScreenY - 13, 0, 'a');
            }
        }

        private void DrawConversation()
        {
            // Box height grows with conversation.lineCount, and the recruit, leave and hand-in
            // options are placed relative to it so they stay under the text.
            Graphics2D.DrawRoundedBox(ProgramState.actionInterfaceColour, 10, 20, 76, 29 + GameState.conversation.lineCount);

            // A jobIndex above -1 marks a job conversation and selects a delegate title; -1 shows
            // the generic patron title.
            if (GameState.jobIndex > -1)
            {
                this.DrawJob();
            }
            else
            {
                Graphics2D.DrawText(ProgramState.language.GetText("randomPatron"), 11, 21);
            }

            Graphics2D.DrawRoundedBox(0, 11, 23, 19, 27);
            Graphics2D.DrawRoundedBox(0, 20, 23, 74, 26 + GameState.conversation.lineCount);
            ImageDrawUtil.DrawCharacterFrame(GameState.conversation.frame, 12, 23);
            Graphics2D.DrawMultilineText(GameState.conversation.text, 21, 24);

            if (GameState.conversationCanBeRecruited)
            {
                Graphics2D.DrawText(ProgramState.language.GetText("recruit"), 11, 27 + GameState.conversation.lineCount, 'e');
            }

            Graphics2D.DrawRightText(ProgramState.language.GetText("leave"), 73, 27 + GameState.conversation.lineCount, 'l');

            if (GameState.jobIndex > -1)
            {
                Graphics2D.DrawText(ProgramState.language.GetText("handIn"), 11, 27 + GameState.conversation.lineCount, 'h');
            }
        }

        private void DrawJob()
        {
            // Factions 1 and 2 have their own titles; any other faction value falls through to the
            // science title.
            switch (Constant.WORK_TYPES[GameState.jobIndex].Faction)
            {
                case 1:
                    Graphics2D.DrawText(ProgramState.language.GetText("tourismDelegate"), 11, 21);
                    break;
                case 2:
                    Graphics2D.DrawText(ProgramState.language.GetText("productionDelegate"), 11, 21);
                    break;
                default:
                    Graphics2D.DrawText(ProgramState.language.GetText("scienceDelegate"), 11, 21);
                    break;
            }
        }

        private void DrawTileInfo(int x, int y)
        {
            // A value of -1 means no popup; otherwise the tile name is written on the popup's
            // first row, two cells in from x.
            if (GameState.showInfoForTile > -1)
            {
                Graphics2D.DrawMultilineButton(ProgramState.language.GetTileInfo(GameState.showInfoForTile), ProgramState.actionInterfaceColour, x, y, 2);
                Graphics2D.DrawText(ProgramState.language.GetTileName(GameState.showInfoForTile), x + 2, y);
            }
        }

        private void DrawShop(string title)
        {
            Graphics2D.DrawRoundedBox(ProgramState.neutralInterfaceColour, ProgramState.midScreenX - 40, ProgramState.midScreenY - 10, ProgramState.midScreenX + 30, ProgramState.midScreenY + 12);
            Graphics2D.DrawText(title, ProgramState.midScreenX - 39, ProgramState.midScreenY - 9);
            Graphics2D.DrawColouredRightText(ProgramState.language.GetText("chits") + ": ¢" + GameState.chits, 4, ProgramState.midScreenX + 28, ProgramState.midScreenY - 9);

            Graphics2D.DrawRightText(ProgramState.language.GetText("you"), ProgramState.midScreenX + 14, ProgramState.midScreenY - 7);
            Graphics2D.DrawRightText(ProgramState.language.GetText("buy"), ProgramState.midScreenX + 22, ProgramState.midScreenY - 7);
            Graphics2D.DrawRightText(ProgramState.language.GetText("sell"), ProgramState.midScreenX + 28, ProgramState.midScreenY - 7);

            if (GameState.currentMenu != null)
            {
                // Six rows, from two before to three after the selection, are drawn two screen
                // lines apart, with offset 0 at midScreenY - 2 where the arrow sits. A menu of
                // four items with menuChoice 0 shows items 2, 3, 0, 1, 2, 3.
                for (int offset = -2; offset <= 3; offset++)
                {
                    int menuChoice = GameState.menuChoice + offset;
                    // The wrap repeats, so a menu shorter than three items stays in range too.
                    while (menuChoice < 0) { menuChoice += GameState.currentMenu.GetLength(0); }
                    while (menuChoice >= GameState.currentMenu.GetLength(0)) { menuChoice -= GameState.currentMenu.GetLength(0); }

                    Graphics2D.DrawText(ProgramState.language.GetTileName((byte)GameState.currentMenu[menuChoice].ItemId), ProgramState.midScreenX - 19, ProgramState.midScreenY - 2 + (offset * 2));

                    // The top row gets no divider; every later row gets one on the line just above
                    // it.
                    if (offset > -2)
                    {
                        Graphics2D.DrawLine(15, ProgramState.midScreenX - 20, ProgramState.midScreenY - 3 + (offset * 2), ProgramState.midScreenX + 28, ProgramState.midScreenY - 3 + (offset * 2));
                    }

                    int amountInInventory = InventoryUtil.GetAmount(GameState.inventory, (byte)GameState.currentMenu[menuChoice].ItemId);

                    // The owned count uses colour 4 when the player holds at least one and colour
                    // 15 otherwise.
                    Graphics2D.DrawColouredText("x" + amountInInventory, amountInInventory > 0 ? (short)4 : (short)15, ProgramState.midScreenX + 9, ProgramState.midScreenY - 2 + (offset * 2));

                    // A price of -1 or lower marks an item that cannot be bought; a shown price is
                    // adjusted for the current entity by GameUtil.AdjustBuyPrice.
                    if (GameState.currentMenu[menuChoice].BuyPrice > -1)
                    {
                        Graphics2D.DrawRightText("¢" + GameUtil.AdjustBuyPrice(GameState.currentMenu[menuChoice].BuyPrice, GameState.inEntity), ProgramState.midScreenX + 22, ProgramState.midScreenY - 2 + (offset * 2));
                    }

                    // The same -1 rule hides the sell price, and a shown one is adjusted by
                    // GameUtil.AdjustSellPrice.
                    if (GameState.currentMenu[menuChoice].SellPrice > -1)
                    {
                        Graphics2D.DrawRightText("¢" + GameUtil.AdjustSellPrice(GameState.currentMenu[menuChoice].SellPrice, GameState.inEntity), ProgramState.midScreenX + 28, ProgramState.midScreenY - 2 + (offset * 2));
                    }
                }

                Graphics2D.DrawCharacter(4, '→', ProgramState.midScreenX - 20, ProgramState.midScreenY - 2);
                Graphics2D.DrawRoundedBox(0, ProgramState.midScreenX - 39, ProgramState.midScreenY - 5, ProgramState.midScreenX - 21, ProgramState.midScreenY + 3);
                // The preview image indexes currentMenu with menuChoice directly, without the
                // wrap, so menuChoice must already be a valid index.
                ImageDrawUtil.DrawImage(Resource.items[GameState.currentMenu[GameState.menuChoice].ItemId], ProgramState.midScreenX - 38, ProgramState.midScreenY - 4);
            }

            // These three vertical lines separate the name, owned, buy and sell columns under the
            // headers drawn above.
            Graphics2D.DrawLine(15, ProgramState.midScreenX + 8, ProgramState.midScreenY - 7, ProgramState.midScreenX + 8, ProgramState.midScreenY + 4);
            Graphics2D.DrawLine(15, ProgramState.midScreenX + 16, ProgramState.midScreenY - 7, ProgramState.midScreenX + 16, ProgramState.midScreenY + 4);
            Graphics2D.DrawLine(15, ProgramState.midScreenX + 23, ProgramState.midScreenY - 7, ProgramState.midScreenX + 23, ProgramState.midScreenY + 4);
            Graphics2D.DrawText(ProgramState.language.GetText("info"), ProgramState.midScreenX - 39, ProgramState.midScreenY + 6, 'i');
            // buyHelp and sellHelp are paired with the characters ' ' and '≤' where the other
            // labels use letters.
            Graphics2D.DrawRightText(ProgramState.language.GetText("buyHelp"), ProgramState.midScreenX + 28, ProgramState.midScreenY + 6, ' ');
            Graphics2D.DrawRightText(ProgramState.language.GetText("sellHelp"), ProgramState.midScreenX + 28, ProgramState.midScreenY + 7, '≤');
            Graphics2D.DrawLine(15, ProgramState.midScreenX - 39, ProgramState.midScreenY + 8, ProgramState.midScreenX + 28, ProgramState.midScreenY + 8);
            Graphics2D.DrawText(ProgramState.language.GetText("talk"), ProgramState.midScreenX - 39, ProgramState.midScreenY + 10, 't');
            Graphics2D.DrawText(ProgramState.language.GetText("playSpacejack"), ProgramState.midScreenX - 19, ProgramState.midScreenY + 10, 'p');
            Graphics2D.DrawText(ProgramState.language.GetText("work"), ProgramState.midScreenX, ProgramState.midScreenY + 10, 'o');
            Graphics2D.DrawRightText(ProgramState.language.GetText("leave"), ProgramState.midScreenX + 28, ProgramState.midScreenY + 10, 'l');
        }
    }
}
