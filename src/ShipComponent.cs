namespace Game
{
    /// <summary>
    /// The ship's components, each with a damage flag in GameState.shipComponents.
    /// </summary>
    static class ShipComponent
    {
        public const int SIZE = 10;
    }
}
