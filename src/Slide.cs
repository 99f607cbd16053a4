/*
 * Defines one slide: a wipe colour, three text lines with a text position, any number of puppet
 * images and a display duration. Every constructor calls Initialise. Missing text becomes empty
 * strings, a missing colour or position becomes 0, and missing puppets become null. A single image
 * is wrapped in a SlidePuppet at (0,0) with no velocity.
 */
namespace Game
{
    class Slide
    {
        public short displayFor;
        public short wipeColour;
        public int textX;
        public int textY;
        public int textLength;
        public int topLineLength;
        public int middleLineLength;
        public int bottomLineLength;
        public SlidePuppet[] slidePuppets;
        public string topLine;
        public string middleLine;
        public string bottomLine;

        /// <summary>
        /// Duration only: wipe colour 0, no text and no puppets.
        /// </summary>
        public Slide(short displayFor)
        {
            Initialise(0, "", "", "", 0, 0, null, displayFor);
        }

        public Slide(short wipeColour, short displayFor)
        {
            Initialise(wipeColour, "", "", "", 0, 0, null, displayFor);
        }

        public Slide(short wipeColour, short[,] image, short displayFor)
        {
            // This is the one you should use for showing a plain image on it's own
            Initialise(wipeColour, "", "", "", 0, 0, new SlidePuppet[] { new SlidePuppet(image, 0, 0, 0, 0) }, displayFor);
        }

        public Slide(short wipeColour, string topLine, string middleLine, string bottomLine, int textX, int textY, short displayFor)
        {
            Initialise(wipeColour, topLine, middleLine, bottomLine, textX, textY, null, displayFor);
        }

        public Slide(short wipeColour, string topLine, string middleLine, string bottomLine, int textX, int textY, short[,] image, short displayFor)
        {
            // This is the one you should use for a single image and text
            Initialise(wipeColour, topLine, middleLine, bottomLine, textX, textY, new SlidePuppet[] { new SlidePuppet(image, 0, 0, 0, 0) }, displayFor);
        }

        /// <summary>
        /// A ready-made puppet is wrapped in a one-element array, so its own position and velocity
        /// are kept.
        /// </summary>
        public Slide(short wipeColour, string topLine, string middleLine, string bottomLine, int textX, int textY, SlidePuppet slidePuppet, short displayFor)
        {
            Initialise(wipeColour, topLine, middleLine, bottomLine, textX, textY, new SlidePuppet[] { slidePuppet }, displayFor);
        }

        public Slide(short wipeColour, string topLine, string middleLine, string bottomLine, int textX, int textY, SlidePuppet[] slidePuppets, short displayFor)
        {
            // This is the one you should use for anything with multiple images
            Initialise(wipeColour, topLine, middleLine, bottomLine, textX, textY, slidePuppets, displayFor);
        }

        public void Initialise(short wipeColour, string topLine, string middleLine, string bottomLine, int textX, int textY, SlidePuppet[] slidePuppets, short displayFor)
        {
            this.wipeColour = wipeColour;
            this.topLine = topLine;
            this.middleLine = middleLine;
            this.bottomLine = bottomLine;
            // Line lengths are cached here, so all three lines must be non-null; an empty line
            // gives length 0.
            this.topLineLength = topLine.Length;
            this.middleLineLength = middleLine.Length;
            this.bottomLineLength = bottomLine.Length;
            this.textX = textX;
            this.textY = textY;
            this.slidePuppets = slidePuppets;
            this.displayFor = displayFor;
        }
    }
}
