/*
 * Draws the fine screen each frame. It shows a bordered panel centred on the screen with the
 * carried and bank chit totals, the fine owed and the current entity's name, and pay and leave
 * options marked 'p' and 'l', which match the keys AdminProcessor handles. It also draws the same
 * character frame that AdminProcessor uses for the unpaid-fine transmission, and a shop menu when
 * the UI is shown.
 */
namespace Game;

class AdminRenderer {
    public void Draw() {
        DrawAdmin();
        if(ProgramState.showUi)
            DrawUi();
    }

    public void DrawAdmin() {
        Entity en = GameUtil.GetCurrentEntity();
        // The outer box, in colour 4, is two cells wider at each side and one cell taller at each
        // end than the inner box, so it shows as a frame around it.
        Graphics2D.DrawRoundedBox(4, ProgramState.midScreenX - 42, ProgramState.midScreenY - 6, ProgramState.midScreenX + 42, ProgramState.midScreenY + 9);
        Graphics2D.DrawRoundedBox(ProgramState.actionInterfaceColour, ProgramState.midScreenX - 40, ProgramState.midScreenY - 5, ProgramState.midScreenX + 40, ProgramState.midScreenY + 8);

        Graphics2D.DrawText(ProgramState.language.GetText("administration"), ProgramState.midScreenX - 39, ProgramState.midScreenY - 4);

        Graphics2D.DrawRightText(ProgramState.language.GetText("you") + ": ¢" + GameState.chits, ProgramState.midScreenX + 38, ProgramState.midScreenY - 4);
        Graphics2D.DrawRightText(ProgramState.language.GetText("yourBank") + ": ¢" + GameState.bankChits, ProgramState.midScreenX + 38, ProgramState.midScreenY - 3);

        // The fine and name lines sit two rows apart, centred on the screen's middle column.
        Graphics2D.DrawCentreText(ProgramState.language.GetText("fine1", GameState.fine), (int)ProgramState.midScreenX, ProgramState.midScreenY - 1);
        Graphics2D.DrawCentreText(ProgramState.language.GetText("fine2", en.name), (int)ProgramState.midScreenX, ProgramState.midScreenY + 1);

        Graphics2D.DrawText(ProgramState.language.GetText("pay"), ProgramState.midScreenX-39, ProgramState.midScreenY + 6, 'p');
        Graphics2D.DrawRightText(ProgramState.language.GetText("leave"), ProgramState.midScreenX+38, ProgramState.midScreenY + 6, 'l');

        ImageDrawUtil.DrawCharacterFrame(GameState.doggos ? (byte)31 : (byte)26, ProgramState.midScreenX-3, ProgramState.midScreenY+3);
    }

    void DrawUi() {
        SdarsDrawUtil.DrawMenu(Sdars.SHOP_GENERAL_MENU, ProgramState.screenWidth-1, ProgramState.screenHeight, false, true);
    }
}
