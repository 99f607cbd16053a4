/*
 * Draws the bank window, showing carried and banked chits, an interest rate and the current
 * transaction amount, but only when ProgramState.showUi is set; nothing here changes GameState.
 */
using System;

namespace Game
{
    class BankRenderer
    {
        public void Draw()
        {
            if (ProgramState.showUi)
            {
                // The rate is a constant rounded to two decimal places before it is formatted into
                // the interestRate text, not a value read from game state.
                double interestRate = Math.Round(5.1499999999999995, 2);

                Graphics2D.DrawRoundedBox(ProgramState.actionInterfaceColour, ProgramState.midScreenX - 20, ProgramState.midScreenY - 6, ProgramState.midScreenX + 20, ProgramState.midScreenY + 8);
                Graphics2D.DrawText(ProgramState.language.GetText("bank"), ProgramState.midScreenX - 19, ProgramState.midScreenY - 5);
                Graphics2D.DrawText(ProgramState.language.GetText("you") + ": ¢" + GameState.chits, ProgramState.midScreenX - 18, ProgramState.midScreenY - 3);
                Graphics2D.DrawRightText(ProgramState.language.GetText("inBank") + ": ¢" + GameState.bankChits, ProgramState.midScreenX + 18, ProgramState.midScreenY - 2);
                Graphics2D.DrawRightText(ProgramState.language.GetText("interestRate", interestRate), ProgramState.midScreenX + 18, ProgramState.midScreenY - 1);
                Graphics2D.DrawCentreText(ProgramState.language.GetText("increase"), (int)ProgramState.midScreenX, ProgramState.midScreenY + 1, 'i');
                // The amount sits between the increase and decrease labels, so the three centred
                // lines read as a stepper around GameState.bankTransactionSize.
                Graphics2D.DrawCentreText("¢" + GameState.bankTransactionSize, (int)ProgramState.midScreenX, ProgramState.midScreenY + 2);
                Graphics2D.DrawCentreText(ProgramState.language.GetText("decrease"), (int)ProgramState.midScreenX, ProgramState.midScreenY + 3, 'e');
                // Withdraw and deposit share one row, left- and right-aligned to the same 18-cell
                // margins as the balances above.
                Graphics2D.DrawText(ProgramState.language.GetText("withdraw"), ProgramState.midScreenX - 18, ProgramState.midScreenY + 4, 'w');
                Graphics2D.DrawRightText(ProgramState.language.GetText("deposit"), ProgramState.midScreenX + 18, ProgramState.midScreenY + 4, 'd');
                Graphics2D.DrawText(ProgramState.language.GetText("leave"), ProgramState.midScreenX - 19, ProgramState.midScreenY + 6, 'l');
            }
        }
    }
}
