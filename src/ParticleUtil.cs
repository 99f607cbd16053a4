using System;

namespace Game
{
    /// <summary>
    /// Emits and moves the particles in GameState's particle rings.
    /// </summary>
    static class ParticleUtil
    {
        private static readonly Random random = new Random();
        /// <summary>
        /// The step of a ship particle in directions 0-7, clockwise from up (-z) like GetArrow8.
        /// Direction 8 is a trail that stays where it was left.
        /// </summary>
        private static readonly int[] STEP_X = { 0, 1, 1, 1, 0, -1, -1, -1 };
        private static readonly int[] STEP_Z = { -1, -1, 0, 1, 1, 1, 0, -1 };
        private const int EXPLOSION_TICKS = 10;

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
    

        /// <summary>
        /// Puts a particle in the next slot of the gravity particle ring, the same way.
        /// </summary>
        public static void EmitGravityParticle(int x, int z, float vx, float vz, int ticks, short type)
        {
            GameState.lastGravityParticle = (GameState.lastGravityParticle + 1) % GameState.gravityParticles.Length;
            GravityParticle particle = GameState.gravityParticles[GameState.lastGravityParticle];

            if (particle == null)
            {
                GameState.gravityParticles[GameState.lastGravityParticle] = new GravityParticle(x, z, vx, vz, ticks, type);
            }
            else
            {
                particle.Initialise(x, z, vx, vz, ticks, type);
            }
        }

        /// <summary>
        /// One step of a live ship particle: a tick less and a cell on in its direction. Empty
        /// slots of the ring are passed in too.
        /// </summary>
        public static void ProcessShipParticle(ShipParticle particle)
        {
            if (particle != null && particle.ticks > 0)
            {
                particle.ticks--;
                if (particle.dir < 8)
                {
                    particle.x += STEP_X[particle.dir];
                    particle.z += STEP_Z[particle.dir];
                }
            }
        }

        /// <summary>
        /// A burst of ship particles flying out from (x, z) in all eight directions.
        /// </summary>
        public static void Explode(int x, int z, short colour)
        {
            for (byte dir = 0; dir < 8; dir++)
            {
                EmitShipParticle(dir, x, z, EXPLOSION_TICKS, colour);
            }
        }

        /// <summary>
        /// A flare thrown out from a random point on the rim of the star at the system's centre,
        /// whose radius is given; z is halved, as the orbits are. The star's gravity pulls it back.
        /// </summary>
        public static void Eject(int radius, int ticks, short type)
        {
            double angle = random.Next(360) * Math.PI / 180;
            double outX = Math.Sin(angle);
            double outZ = -Math.Cos(angle) * 0.5;
            float speed = 0.2f + random.Next(10) * 0.02f;
            EmitGravityParticle((int)(outX * radius), (int)(outZ * radius), (float)(outX * speed), (float)(outZ * speed), ticks, type);
        }

        /// <summary>
        /// Ends every ship particle, as the ship leaves the view.
        /// </summary>
        public static void ClearParticles()
        {
            foreach (ShipParticle particle in GameState.shipParticles)
            {
                if (particle != null)
                {
                    particle.ticks = 0;
                }
            }
        }
    }
}
