/*
 * Stores a fade's direction flag and how long it is displayed, both set at construction.
 */
namespace Game
{
    class Fade
    {
        public bool fadeDirection;
        public short displayFor;

        public Fade(bool fadeDirection, short displayFor)
        {
            this.fadeDirection = fadeDirection;
            this.displayFor = displayFor;
        }
    }
}
