/*
 * Places an entity on a tile and derives its real position as the tile times 8, e.g. tile (3,5)
 * gives (24.0, 40.0); node is left at 0.
 */
namespace Game
{
    class Entity3D
    {
        public byte type;
        public int node, tileX, tileZ;
        public double realX, realZ;

        public Entity3D(int tileX, int tileZ, byte type)
        {
            this.tileX = tileX;
            this.tileZ = tileZ;
            realX = tileX * 8.0;
            realZ = tileZ * 8.0;
            this.type = type;
        }
    }
}
