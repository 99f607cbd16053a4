/*
 * Pairs a tile byte with a 2D byte grid of resources; the grid array is stored by reference.
 */
namespace Game
{
    public class BuildTemplate
    {
        public byte tile;
        public byte[,] resources;

        public BuildTemplate(byte tile, byte[,] resources)
        {
            this.tile = tile;
            this.resources = resources;
        }
    }
}
