namespace Game
{
    /// <summary>
    /// Emits and moves the particles in GameState's particle rings.
    /// </summary>
    static class ParticleUtil
    {
        /// <summary>
        /// Puts a particle in the next slot of the ship particle ring, reusing the one there, so
        /// the oldest particle gives way when the ring is full.
        /// </summary>
        public static void EmitShipParticle(byte dir, int x, int z, int ticks, short colour)
        {
            GameState.lastShipParticle = (GameState.lastShipParticle + 1) % GameState.shipParticles.Length;
            ShipParticle particle = GameState.shipParticles[GameState.lastShipParticle];

            if (particle == null)
            {
                GameState.shipParticles[GameState.lastShipParticle] = new ShipParticle(dir, x, z, ticks, colour);
            }
            else
            {
                particle.Initialise(dir, x, z, ticks, colour);
            }
        }
    }
}
