namespace Game
{
    /// <summary>
    /// One character cell of the screen buffer. Colours are 0-15, numbered like ConsoleColor.
    /// </summary>
    internal struct Cell
    {
        public char Character;
        public short FrontColour;
        public short BackColour;
    }
}
