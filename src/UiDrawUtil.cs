namespace Game
{
    /// <summary>
    /// Small interface indicators.
    /// </summary>
    internal static class UiDrawUtil
    {
        private const string SPINNER = "|/-\\";
        private const int SPINNER_STEP_MILLIS = 100;
        /// <summary>
        /// A message or warning stays on screen this long after it was set.
        /// </summary>
        private const int MESSAGE_MILLIS = 5000;

        /// <summary>
        /// The message line, centred on row y: a warning in red, a message in white.
        /// </summary>
        public static void DrawMessage(int y)
        {
            if (ProgramState.message != null && ProgramUtil.GetMillis() < ProgramState.messageTime + MESSAGE_MILLIS)
            {
                Graphics2D.DrawColouredText(ProgramState.message, ProgramState.messageIsWarning ? (short)12 : (short)15, ProgramState.midScreenX - ProgramState.message.Length / 2, y);
            }
        }

        /// <summary>
        /// A spinning bar for work in progress. It runs off the clock, so it keeps turning after
        /// the menu animation has ended.
        /// </summary>
        public static void DrawSpinner(int x, int y)
        {
            Graphics2D.DrawCharacter(15, SPINNER[(int)(ProgramUtil.GetMillis() / SPINNER_STEP_MILLIS % 4)], x, y);
        }

        /// <summary>
        /// One light: green when on, red when off.
        /// </summary>
        public static void DrawTrafficLight(bool on, int x, int y)
        {
            Graphics2D.DrawCharacter(on ? (short)10 : (short)12, '●', x, y);
        }
    }
}
