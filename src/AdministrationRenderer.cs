/*
 * Draws the administration screen: when GameState.fine is positive it shows a payment notice,
 * otherwise a scrollable bounty board of ships, and in both cases the general menu is added when
 * ProgramState.showUi is set. All values are read from GameState and ProgramState and nothing here
 * changes them, so the fine, the ship list and the selection must be kept valid by the code that
 * sets them.
 */
using System;

namespace Game
{
    class AdministrationRenderer
    {
        public void Draw()
        {
            // A fine hides the bounty board completely; the board only returns once fine drops to
            // zero or below, while the menu below is drawn either way.
            if (GameState.fine > 0)
            {
                this.DrawFine();
            }
            else
            {
                this.DrawBounties(ProgramState.midScreenX - 32, ProgramState.midScreenY);
            }

            if(ProgramState.showUi)
            {
                this.DrawUi();
            }
        }

        private void DrawFine()
        {
            Entity entity = GameUtil.GetCurrentEntity();

            Graphics2D.DrawRoundedBox(4, ProgramState.midScreenX - 42, ProgramState.midScreenY - 6, ProgramState.midScreenX + 42, ProgramState.midScreenY + 9);
            Graphics2D.DrawRoundedBox(ProgramState.actionInterfaceColour, ProgramState.midScreenX - 40, ProgramState.midScreenY - 5, ProgramState.midScreenX + 40, ProgramState.midScreenY + 8);
            Graphics2D.DrawText(ProgramState.language.GetText("administration"), ProgramState.midScreenX - 39, ProgramState.midScreenY - 4);
            Graphics2D.DrawRightText(ProgramState.language.GetText("you") + ": ¢" + GameState.chits, ProgramState.midScreenX + 38, ProgramState.midScreenY - 4);
            Graphics2D.DrawRightText(ProgramState.language.GetText("yourBank") + ": ¢" + GameState.bankChits, ProgramState.midScreenX + 38, ProgramState.midScreenY - 3);
            Graphics2D.DrawCentreText(ProgramState.language.GetText("fine1", GameState.fine), (int)ProgramState.midScreenX, ProgramState.midScreenY - 1);
            // The entity from GameUtil.GetCurrentEntity supplies the name in this second line, so
            // a current entity must exist whenever a fine is shown.
            Graphics2D.DrawCentreText(ProgramState.language.GetText("fine2", entity.name), (int)ProgramState.midScreenX, ProgramState.midScreenY + 1);
            Graphics2D.DrawText(ProgramState.language.GetText("pay"), ProgramState.midScreenX - 39, ProgramState.midScreenY + 6, 'p');
            Graphics2D.DrawRightText(ProgramState.language.GetText("leave"), ProgramState.midScreenX + 38, ProgramState.midScreenY + 6, 'l');

            // GameState.doggos picks between character frames 31 and 26, drawn in the gap between
            // the fine text and the pay and leave options.
            ImageDrawUtil.DrawCharacterFrame(GameState.doggos ? (byte)31 : (byte)26, ProgramState.midScreenX - 3, ProgramState.midScreenY + 3);
        }

        private void DrawBounties(int x, int y)
        {
            Graphics2D.DrawRoundedBox(ProgramState.actionInterfaceColour, x - 2, y - 1, x + 62, y + 21);
            Graphics2D.DrawRoundedBox(0, x, y, x + 60, y + 20);
            Graphics2D.DrawText(ProgramState.language.GetText("bounties"), x + 1, y + 1);
            Graphics2D.DrawText(ProgramState.language.GetText("ships"), x + 2, y + 2);
            Graphics2D.DrawRightText(ProgramState.language.GetText("selectShip"), x + 58, y + 2);
            Graphics2D.DrawBox(8, x + 1, y + 3, x + 49, y + 8);
            Graphics2D.DrawRoundedBox(8, x + 51, y + 3, x + 59, y + 7);

            if (GameState.transientBountyShips != null && GameState.transientBountyShips.Count > 0)
            {
                int index = 0;
                int list_index = 0;
                // The visible window runs from two before to two after the selected ship, clamped
                // so it always covers at least indices 0 to 4: with selectedShip 0 it shows 0..4,
                // with 7 it shows 5..9, giving five rows at y+3 to y+7 inside the list box.
                int minIndex = GameState.selectedShip - 2;
                int maxIndex = GameState.selectedShip + 2;
                if (minIndex < 0) { minIndex = 0; }
                if (maxIndex < 4) { maxIndex = 4; }

                foreach (Ship ship in GameState.transientBountyShips)
                {
                    if (index >= minIndex && index <= maxIndex)
                    {
                        String status = GameUtil.GetShipBountyStatus(ship);
                        // Statuses longer than 45 characters are cut to 43 characters plus an
                        // ellipsis, 46 characters in all.
                        if (status.Length > 45) { status = status.Substring(0, 43) + "..."; }

                        short colour = GameUtil.GetFactionColour(ship.faction);
                        Graphics2D.DrawCharacter(colour, '▲', x + 2, y + 3 + list_index);
                        Graphics2D.DrawColouredText(status, colour, x + 3, y + 3 + list_index);


                        // list_index counts only drawn rows, so the arrow lands beside the
                        // selected ship wherever the window starts.
                        if (index == GameState.selectedShip)
                        {
                            Graphics2D.DrawCharacter(4, '→', x + 1, y + 3 + list_index);
                        }
                        list_index++;
                    }
                    index++;
                }

                // Direct indexing requires selectedShip to lie within the list; nothing here
                // clamps it.
                Ship bounty = GameState.transientBountyShips[GameState.selectedShip];

                // While shipComponents[2] is set or transmissionStaticUpdate lies ahead of the
                // current millisecond clock, frames 24 and 25 alternate with ProgramState.flash in
                // place of the selected ship's species portrait.
                if (GameState.shipComponents[2] == true || GameState.transmissionStaticUpdate > ProgramUtil.GetMillis())
                {
                    ImageDrawUtil.DrawCharacterFrame(ProgramState.flash == true ? (byte)24 : (byte)25, x + 52, y + 3);
                }
                else
                {
                    ImageDrawUtil.DrawCharacterFrame(GameUtil.GetPotraitFrame(bounty.species), x + 52, y + 3);
                }
            }
            else
            {
                Graphics2D.DrawText(ProgramState.language.GetText("noShips"), x + 3, y + 5);
            }

            SdarsDrawUtil.DrawMenu(Sdars.ADMINISTRATION_BOUNTIES_MENU, x + 1, y + 19, false, false, false);
        }

        private void DrawUi()
        {
            SdarsDrawUtil.DrawMenu(Sdars.SHOP_GENERAL_MENU, ProgramState.screenWidth - 1, ProgramState.screenHeight, false, true, false);
        }
    }
}
