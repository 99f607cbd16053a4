/*
 * Describes a face by one or two node indices, a texture index and a transparency flag. The
 * one-node constructor sets nodeIndexB to -1, which Map3D uses to tell single-node faces apart.
 */
namespace Game
{
    class Face3D
    {
        public bool isTransparent;
        public int nodeIndexA, nodeIndexB, textureIndex;

        public Face3D(int nodeIndex, int textureIndex, bool isTransparent)
        {
            nodeIndexA = nodeIndex;
            nodeIndexB = -1;
            this.textureIndex = textureIndex;
            this.isTransparent = isTransparent;
        }

        public Face3D(int nodeIndexA, int nodeIndexB, int textureIndex, bool isTransparent)
        {
            this.nodeIndexA = nodeIndexA;
            this.nodeIndexB = nodeIndexB;
            this.textureIndex = textureIndex;
            this.isTransparent = isTransparent;
        }
    }
}
