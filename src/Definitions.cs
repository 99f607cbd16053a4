namespace Game
{
    /// <summary>
    /// Ids of another version, by their values here.
    /// </summary>
    static class Definitions
    {
        /// <summary>
        /// Graphics2D.DrawButton's plain style, with no extra mark.
        /// </summary>
        public const int BUTTON_NONE = 0;
    }
}
