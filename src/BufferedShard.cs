/*
 * Immutable value holding a distance, texture x and id, height and draw x, all fixed at
 * construction, so copies of it cannot be changed afterwards.
 */
namespace Game
{
    public readonly struct BufferedShard
    {
        public BufferedShard(int distance, int textureX, int textureId, int height, int drawX)
        {
            Distance = distance;
            TextureX = textureX;
            TextureId = textureId;
            Height = height;
            DrawX = drawX;
        }

        public int Distance { get; }
        public int TextureX { get; }
        public int TextureId { get; }
        public int Height { get; }
        public int DrawX { get; }
    }
}
