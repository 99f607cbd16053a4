namespace Game
{
    /// <summary>
    /// Draws SDARS menus: a column of buttons in the action interface colour.
    /// </summary>
    internal static class SdarsDrawUtil
    {
        /// <summary>
        /// Stacks the menu's buttons, all as wide as the widest, one row apart when small and
        /// three when big. Unless top is set, y is the row under the last entry; with top, y is
        /// the first entry's row. Left menus fill the columns x + 1 onwards and right menus end at
        /// x - 1, so column x stays free. Entry i appears once Sdars.ticks passes i. Dividers and
        /// hidden buttons keep their rows empty, and the last action's button takes the neutral
        /// interface colour.
        /// </summary>
        public static void DrawMenu(SdarsButton[] menu, int x, int y, bool big, bool right, bool top = false)
        {
            int range = big ? Sdars.BIG_BUTTON_RANGE : Sdars.SMALL_BUTTON_RANGE;
            int height = big ? Sdars.BIG_BUTTON_HEIGHT : Sdars.SMALL_BUTTON_HEIGHT;
            int width = Sdars.GetMenuWidth(menu);
            int left = right ? x - width : x + 1;
            int firstRow = top ? y : y - menu.Length * range + range - height;

            for (int i = 0; i < menu.Length && i < Sdars.ticks; i++)
            {
                SdarsButton button = menu[i];
                if (SdarsButton.ButtonVisible(button))
                {
                    int row = firstRow + i * range;
                    Graphics2D.DrawBox(button.Id == Sdars.lastAction ? ProgramState.neutralInterfaceColour : ProgramState.actionInterfaceColour, left, row, left + width - 1, row + height - 1);
                    Graphics2D.DrawText(ProgramState.language.GetText(button.Label), left + 1, row, button.Key);
                }
            }
        }
    }
}
