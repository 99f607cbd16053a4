namespace Game
{
    /// <summary>
    /// Another version's names for the ship's heading on the cosmos map, as GetArrow4 draws it (0
    /// up, 1 right, 2 down, 3 left). North is a larger z, which the map draws lower, so it is
    /// down; south is up.
    /// </summary>
    static class ShipDirection
    {
        public const byte South = 0;
        public const byte East = 1;
        public const byte North = 2;
        public const byte West = 3;
    }
}
