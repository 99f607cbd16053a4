/*
 * Stores one engine trail particle with its direction, position, remaining ticks, colour and a
 * lower colour.
 */
namespace Game
{
    class ShipParticle
    {
        public byte dir;
        public short colour, lowColour;
        public int x, z, ticks;

        public ShipParticle(byte dir, int x, int z, int ticks, short colour)
        {
            Initialise(dir, x, z, ticks, colour);
        }

        public void Initialise(byte dir, int x, int z, int ticks, short colour)
        {
            this.dir = dir;
            this.x = x;
            this.z = z;
            this.ticks = ticks;
            this.colour = colour;

            // Colours above 7 get their low colour from Colour.Darken; 7 and below reuse the same
            // value, e.g. colour 3 gives lowColour 3.
            if (this.colour > 7)
            {
                lowColour = Colour.Darken(this.colour);
            }
            else
            {
                lowColour = this.colour;
            }
        }
    }
}
