/*
 * Immutable integer 2D point that supports addition, component-wise multiplication and scaling by
 * an int.
 */
namespace Game
{
    public readonly struct Coordinates2D
    {
        public int X { get; }
        public int Y { get; }

        public Coordinates2D(int x, int y)
        {
            X = x;
            Y = y;
        }

        public static Coordinates2D operator +(Coordinates2D a, Coordinates2D b)
        {
            return new Coordinates2D(a.X + b.X, a.Y + b.Y);
        }

        /// <summary>
        /// Multiplies each component separately, e.g. (2,3)*(4,5) = (8,15); the int overload below
        /// scales both, so (2,3)*2 = (4,6).
        /// </summary>
        public static Coordinates2D operator *(Coordinates2D a, Coordinates2D b)
        {
            return new Coordinates2D(a.X * b.X, a.Y * b.Y);
        }

        public static Coordinates2D operator *(Coordinates2D a, int b)
        {
            return new Coordinates2D(a.X * b, a.Y * b);
        }

        public override string ToString() => "2D(" + X + ", " + Y + ")";
    }
}
