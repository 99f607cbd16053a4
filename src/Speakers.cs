namespace Game
{
    /// <summary>
    /// The portrait frames of the neighbours who greet the player on a first visit to their
    /// system. Frames 0-3 are cats, 24-25 static, 26 and 31 officials and 27-30 dogs.
    /// </summary>
    static class Speakers
    {
        public const byte Lintorian = 8;
        public const byte Beeboop = 12;
        public const byte Grog = 16;
    }
}
