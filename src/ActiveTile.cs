namespace Game
{
    /// <summary>
    /// A tile that runs every active-tile pass: where it is, by system, entity and position. A
    /// SystemIndex of -1 marks a free slot.
    /// </summary>
    public readonly struct ActiveTile
    {
        public ActiveTile(int systemIndex, int entityIndex, int x, int z)
        {
            SystemIndex = systemIndex;
            EntityIndex = entityIndex;
            X = x;
            Z = z;
        }

        public int SystemIndex { get; }
        public int EntityIndex { get; }
        public int X { get; }
        public int Z { get; }

        /// <summary>
        /// The same tile moved by dx or dz, for a machine that has moved itself.
        /// </summary>
        public static ActiveTile ChangeX(ActiveTile tile, int dx) => new ActiveTile(tile.SystemIndex, tile.EntityIndex, tile.X + dx, tile.Z);
        public static ActiveTile ChangeZ(ActiveTile tile, int dz) => new ActiveTile(tile.SystemIndex, tile.EntityIndex, tile.X, tile.Z + dz);
    }
}
