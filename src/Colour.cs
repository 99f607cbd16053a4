namespace Game
{
    /// <summary>
    /// Colours are shorts 0-15 numbered like ConsoleColor, so bit 3 is brightness. blank (-1)
    /// means no colour: leave the cell as it is.
    /// </summary>
    internal static class Colour
    {
        public static readonly short black = 0;
        public static readonly short darkCyan = 3;
        public static readonly short darkGrey = 8;
        public static readonly short white = 15;
        public static readonly short blank = -1;

        /// <summary>
        /// The bright twin of a dark colour. Dark grey brightens to grey; bright colours stay.
        /// </summary>
        public static short Brighten(short colour)
        {
            if (colour < 8) { return (short)(colour + 8); }
            return colour == 8 ? (short)7 : colour;
        }

        /// <summary>
        /// The dark twin of a bright colour.
        /// </summary>
        public static short Darken(short colour)
        {
            return (short)(colour & 7);
        }

        /// <summary>
        /// The inverse colour: every bit of the 4-bit number flipped.
        /// </summary>
        public static short Invert(global::System.ConsoleColor colour)
        {
            return (short)(15 - (short)colour);
        }
    }
}
