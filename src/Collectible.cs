namespace Game
{
    /// <summary>
    /// The collectibles are the trophies 240 to 255, one flag each.
    /// </summary>
    static class Collectible
    {
        public const int SIZE = 16;
    }
}
