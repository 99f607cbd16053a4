/*
 * Represents a star system with position, type, flag, visited state, space colour, the n, s, e and
 * w indices, and its entities. The string constructor reads the header line written by Serialise
 * and allocates an entity array of the stated size, leaving its slots empty. Serialise writes that
 * header followed by each non-null entity's own serialisation.
 */
using System;

namespace Game
{
    class System
    {
        public bool visited;
        public bool hasStation;
        public byte type;
        public byte flag;
        public byte spaceColour;
        public int x, z;
        public int n, s, e, w;
        public string name;
        public Entity[] entities;

        public System(string name, byte type, byte flag, int x, int z)
        {
            this.name = name;
            this.type = type;
            this.flag = flag;
            this.x = x;
            this.z = z;
            // n, s, e and w start at -1.
            n = s = e = w = -1;
        }

        public System(string serialisedSystem)
        {
            string[] data = serialisedSystem.Split(',');

            try
            {
                name = data[0];
                type = byte.Parse(data[1]);
                x = int.Parse(data[2]);
                z = int.Parse(data[3]);
                n = int.Parse(data[4]);
                s = int.Parse(data[5]);
                e = int.Parse(data[6]);
                w = int.Parse(data[7]);

                // The array length comes from the saved count, which Serialise computes from
                // non-null entities only.
                int entityCount = int.Parse(data[8]);
                entities = new Entity[entityCount];

                flag = byte.Parse(data[9]);
                visited = ProgramUtil.ParseBool(data[10]);
                spaceColour = byte.Parse(data[11]);
            }
            catch (IndexOutOfRangeException) { }
        }

        /// <summary>
        /// Counts only non-null entities: an array of 4 with one null writes count 3 and three
        /// entity blocks. The entities array itself must be set.
        /// </summary>
        public string Serialise()
        {
            int entityCount = 0;
            string serialisedEntities = "";

            foreach (Entity entity in entities)
            {
                if (entity != null)
                {
                    serialisedEntities += entity.Serialise();
                    entityCount++;
                }
            }

            return "system:" + name + "," + type + "," + x + "," + z + "," + n + "," + s + "," + e + "," + w + "," + entityCount + "," + flag + "," + (visited ? "true" : "false") + "," + spaceColour + "\n" + serialisedEntities;
        }

        /// <summary>
        /// Replaces type with its entry in Constant.SYSTEM_CENTRE_DECAY_RESULT, so type must be a
        /// valid index into that table.
        /// </summary>
        public void Downgrade()
        {
            type = Constant.SYSTEM_CENTRE_DECAY_RESULT[type];
        }

        /// <summary>
        /// Straight-line distance, e.g. systems at (0,0) and (3,4) are 5 apart.
        /// </summary>
        public static float DistanceBetween(System systemA, System systemB)
        {
            int xd = systemA.x - systemB.x;
            int zd = systemA.z - systemB.z;
            return MathF.Sqrt(xd * xd + zd * zd);
        }
    }
}
