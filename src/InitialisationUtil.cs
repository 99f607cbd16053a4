using System;

namespace Game
{
    /// <summary>
    /// Builds what the program needs before it draws: the star fields and the language.
    /// </summary>
    static class InitialisationUtil
    {
        /// <summary>
        /// A width by height field where about one cell in 25 holds a star of brightness 1 (bright)
        /// to 3 (dim), and 0 is empty. The same seed always gives the same field.
        /// </summary>
        public static byte[,] GenerateStarField(int width, int height, int seed)
        {
            Random random = new Random(seed);
            byte[,] stars = new byte[width, height];

            for (int x = 0; x < width; x++)
            {
                for (int y = 0; y < height; y++)
                {
                    if (random.Next(25) == 0)
                    {
                        stars[x, y] = (byte)(1 + random.Next(3));
                    }
                }
            }

            return stars;
        }

        /// <summary>
        /// Loads the named language file and makes it the one every text comes from.
        /// </summary>
        public static void SwitchLanguage(string name)
        {
            ProgramState.language = new Language(name);
        }
    }
}
