namespace Game
{
    /// <summary>
    /// Draws images: short[width, height] arrays of colours, two pixel rows to a cell row, where
    /// -1 (Colour.blank) is transparent. A null image draws nothing.
    /// </summary>
    internal static class ImageDrawUtil
    {
        /// <summary>
        /// Portrait art, by frame. No file holds any, so every frame is a blank placeholder.
        /// </summary>
        private static readonly short[][,] FRAMES = new short[256][,];
        private const byte NEWS_ANCHOR_FRAME = 0;

        /// <summary>
        /// Each cell takes an upper and a lower pixel as half blocks. Where only one half is
        /// opaque, the cell's background shows in the other; where neither is, the cell is left
        /// alone.
        /// </summary>
        public static void DrawImage(short[,] image, int x, int y)
        {
            if (image == null) { return; }
            int width = image.GetLength(0), height = image.GetLength(1);
            for (int i = 0; i < width; i++)
            {
                for (int j = 0; j * 2 < height; j++)
                {
                    short top = image[i, j * 2];
                    short bottom = j * 2 + 1 < height ? image[i, j * 2 + 1] : Colour.blank;
                    if (top != Colour.blank && bottom != Colour.blank) { Graphics2D.DrawCharacter(top, bottom, '▀', x + i, y + j); }
                    else if (top != Colour.blank) { Graphics2D.DrawCharacter(top, '▀', x + i, y + j); }
                    else if (bottom != Colour.blank) { Graphics2D.DrawCharacter(bottom, '▄', x + i, y + j); }
                }
            }
        }

        /// <summary>
        /// Copies the opaque pixels of the image into the buffer with its corner at pixel (x,
        /// yPixel), clipped to the buffer.
        /// </summary>
        public static void BufferImage(short[,] buffer, short[,] image, int x, int yPixel)
        {
            if (image == null) { return; }
            for (int i = 0; i < image.GetLength(0); i++)
            {
                for (int j = 0; j < image.GetLength(1); j++)
                {
                    int bufferX = x + i, bufferY = yPixel + j;
                    if (image[i, j] != Colour.blank && bufferX >= 0 && bufferY >= 0 && bufferX < buffer.GetLength(0) && bufferY < buffer.GetLength(1))
                    {
                        buffer[bufferX, bufferY] = image[i, j];
                    }
                }
            }
        }

        public static void WipeBuffer(short[,] buffer, short colour)
        {
            for (int i = 0; i < buffer.GetLength(0); i++)
            {
                for (int j = 0; j < buffer.GetLength(1); j++)
                {
                    buffer[i, j] = colour;
                }
            }
        }

        /// <summary>
        /// A portrait, 7 cells by 5 rows, with its corner at (x, y).
        /// </summary>
        public static void DrawCharacterFrame(byte frame, int x, int y)
        {
            DrawImage(FRAMES[frame], x, y);
        }

        /// <summary>
        /// The news anchor's portrait on the bar's TV.
        /// </summary>
        public static void DrawNewsAnchor(int x, int y)
        {
            DrawCharacterFrame(NEWS_ANCHOR_FRAME, x, y);
        }

        /// <summary>
        /// A full-screen picture; its transparent pixels let what is behind show through.
        /// </summary>
        public static void DrawScene(short[,] scene)
        {
            DrawImage(scene, 0, 0);
        }
    }
}
