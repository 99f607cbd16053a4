/*
 * Holds a particle's position, velocity, remaining ticks and type; integer start positions are
 * stored as floats, and the public Initialise lets an existing instance be reset with new values.
 */
namespace Game
{
    class GravityParticle
    {
        public short type;
        public int ticks;
        public float x;
        public float z;
        public float vx;
        public float vz;

        public GravityParticle(int x, int z, float vx, float vz, int ticks, short type)
        {
            Initialise(x, z, vx, vz, ticks, type);
        }

        public void Initialise(int x, int z, float vx, float vz, int ticks, short type)
        {
            this.x = x;
            this.z = z;
            this.vx = vx;
            this.vz = vz;
            this.ticks = ticks;
            this.type = type;
        }
    }
}
