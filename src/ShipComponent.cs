namespace Game
{
    /// <summary>
    /// The ship's components, each with a damage flag in GameState.shipComponents (a damaged
    /// bridge slows the ship). Wormhole and WarpDrive are addon ids in GameState.addons.
    /// </summary>
    static class ShipComponent
    {
        public const byte Bridge = 1;
        public const byte Wormhole = 2;
        public const byte WarpDrive = 9;
        public const int SIZE = 10;
    }
}
