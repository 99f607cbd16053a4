/*
 * Holds fixed-capacity arrays of nodes and faces, filled in order by the Add methods, with
 * lastNode and lastFace counting the slots in use. Faces refer to nodes by index and take their
 * transparency from Resource.wallTextures for their texture id. The WithCull variants look for an
 * existing face at the same positions. If one is found, they remove it and add nothing, so a wall
 * added twice between the same points cancels out.
 */
namespace Game
{
    class Map3D
    {
        public bool drawCeiling;
        public bool drawFloor;
        /// <summary>
        /// Capacities are fixed at construction; adding past them throws IndexOutOfRangeException
        /// because the arrays never grow.
        /// </summary>
        public int maxNodes, maxFaces;
        /// <summary>
        /// Counts of used slots, which are also the index the next Add writes to.
        /// </summary>
        public int lastNode, lastFace;
        public Node3D[] nodes;
        public Face3D[] faces;

        public Map3D(int maxNodes, int maxFaces, bool drawCeiling, bool drawFloor)
        {
            this.maxNodes = maxNodes;
            this.maxFaces = maxFaces;
            this.drawCeiling = drawCeiling;
            this.drawFloor = drawFloor;
            nodes = new Node3D[this.maxNodes];
            faces = new Face3D[this.maxFaces];
        }

        /// <summary>
        /// Nodes added without y or tile coordinates get 0 for them.
        /// </summary>
        public void AddNode(double x, double z)
        {
            AddNode(x, 0, z, 0, 0);
        }

        public void AddNode(double x, double z, int tileX, int tileZ)
        {
            AddNode(x, 0, z, tileX, tileZ);
        }

        public void AddNode(double x, double y, double z, int tileX, int tileZ)
        {
            nodes[lastNode] = new Node3D(x, y, z, tileX, tileZ);
            lastNode++;
        }

        /// <summary>
        /// No duplicate check is made here; textureId must be a valid index into
        /// Resource.wallTextures.
        /// </summary>
        public void AddFace(int nodeA, int nodeB, int textureId)
        {
            faces[lastFace] = new Face3D(nodeA, nodeB, textureId, Resource.wallTextures[textureId].isTransparent);
            lastFace++;
        }

        /// <summary>
        /// Example: a face already joins nodes at (0,0) and (8,0); adding (8,0)-(0,0) through other
        /// node indices matches in reverse, so the old face is removed, nothing is added and
        /// lastFace drops by one.
        /// </summary>
        public void AddFaceWithCull(int nodeA, int nodeB, int textureId)
        {
            if (!FaceExists(nodeA, nodeB))
            {
                faces[lastFace] = new Face3D(nodeA, nodeB, textureId, Resource.wallTextures[textureId].isTransparent);
                lastFace++;
            }
        }

        public void AddFace(int node, int textureId)
        {
            faces[lastFace] = new Face3D(node, textureId, Resource.wallTextures[textureId].isTransparent);
            lastFace++;
        }

        public void AddFaceWithCull(int node, int textureId)
        {
            if (!FaceExists(node))
            {
                faces[lastFace] = new Face3D(node, textureId, Resource.wallTextures[textureId].isTransparent);
                lastFace++;
            }
        }

        private bool FaceExists(int nodeA, int nodeB)
        {
            for (int f = 0; f < lastFace; f++)
            {
                // Matches by node position in either order, not by index, so faces built from
                // separate but coincident nodes still count as the same edge.
                if (NodesMatch(faces[f].nodeIndexA, nodeA) && NodesMatch(faces[f].nodeIndexB, nodeB) || NodesMatch(faces[f].nodeIndexA, nodeB) && NodesMatch(faces[f].nodeIndexB, nodeA))
                {
                    RemoveFace(f);
                    return true;
                }
            }

            return false;
        }

        private bool FaceExists(int node)
        {
            for (int f = 0; f < lastFace; f++)
            {
                // Only single-node faces, marked by nodeIndexB of -1, can match here.
                if (NodesMatch(faces[f].nodeIndexA, node) && faces[f].nodeIndexB == -1)
                {
                    RemoveFace(f);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Positions match when x and z each differ by at most 0.01, and y is ignored. The nodeA
        /// &gt; -1 test short-circuits, so the -1 of a single-node face fails instead of indexing
        /// the array.
        /// </summary>
        private bool NodesMatch(int nodeA, int nodeB)
        {
            return nodeA > -1 && nodes[nodeA].x >= nodes[nodeB].x - 0.01 && nodes[nodeA].x <= nodes[nodeB].x + 0.01 && nodes[nodeA].z >= nodes[nodeB].z - 0.01 && nodes[nodeA].z <= nodes[nodeB].z + 0.01;
        }

        /// <summary>
        /// Shifts the later faces down one slot to keep their order; the old last slot keeps a
        /// stale reference beyond lastFace, which the loops above never read.
        /// </summary>
        private void RemoveFace(int faceIndex)
        {
            for (int f = faceIndex; f < lastFace - 1; f++)
            {
                faces[f] = faces[f + 1];
            }

            lastFace--;
        }
    }
}
