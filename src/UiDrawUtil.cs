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
        /// The transmissions button, lit while flashTransmission is set, so it flashes while the
        /// current transmission is unseen; with the panel open, the transmission itself below it
        /// (under the message line), after a burst of static when it changes.
        /// </summary>
        public static void DrawTransmissions(int x, int y)
        {
            Transmission transmission = GameUtil.GetCurrentTransmission();

            if (transmission == null)
            {
                return;
            }

            if (GameState.flashTransmission || GameState.transmissionsOpen)
            {
                Graphics2D.DrawButton(ProgramState.language.GetText("sdarsTransmissions"), ProgramState.actionInterfaceColour, x, y, 0, 'r');
            }

            if (GameState.transmissionsOpen)
            {
                string[] lines = ProgramUtil.GetMillis() < GameState.transmissionStaticUpdate ? new string[] { ProgramState.language.GetText("static") } : transmission.text.Split("<br/>");
                int width = 0;

                foreach (string line in lines)
                {
                    width = line.Length > width ? line.Length : width;
                }

                int left = ProgramState.midScreenX - (width + 12) / 2;
                Graphics2D.DrawRoundedBox(ProgramState.neutralInterfaceColour, left, y + 5, left + width + 12, y + 13 + lines.Length);
                ImageDrawUtil.DrawCharacterFrame(transmission.frame, left + 2, y + 7);
                Graphics2D.DrawText(ProgramState.language.GetText("transmissionOf", GameState.viewingTransmission + 1, GameState.transmissions.Count), left + 11, y + 6);
                Graphics2D.DrawMultilineText(string.Join("<br/>", lines), left + 11, y + 8);
            }
        }

        /// <summary>
        /// The message, each of its lines centred from row y down: a warning in red, a message in
        /// white.
        /// </summary>
        public static void DrawMessage(int y)
        {
            if (ProgramState.message != null && ProgramUtil.GetMillis() < ProgramState.messageTime + MESSAGE_MILLIS)
            {
                string[] lines = ProgramState.message.Split("<br/>");

                for (int i = 0; i < lines.Length; i++)
                {
                    Graphics2D.DrawColouredText(lines[i], ProgramState.messageIsWarning ? (short)12 : (short)15, ProgramState.midScreenX - lines[i].Length / 2, y + i);
                }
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
