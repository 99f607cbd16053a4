/*
 * Stores a node's position and tile; horizontalScale, distance and angleToNode are left at 0 by
 * the constructor.
 */
namespace Game
{
    class Node3D
    {
        public double x, y, z;
        public double horizontalScale;
        public double distance;
        public double angleToNode;
        public int tileX, tileZ;

        public Node3D(double x, double y, double z, int tileX, int tileZ)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.tileX = tileX;
            this.tileZ = tileZ;
        }
    }
}
