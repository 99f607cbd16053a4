/*
 * Immutable double-precision point with only X and Z components; like the integer point it adds
 * and multiplies component by component.
 */
namespace Game
{
    public readonly struct Coordinates3D
    {
        public double X { get; }
        public double Z { get; }

        public Coordinates3D(double x, double z)
        {
            X = x;
            Z = z;
        }

        public static Coordinates3D operator +(Coordinates3D a, Coordinates3D b)
        {
            return new Coordinates3D(a.X + b.X, a.Z + b.Z);
        }

        /// <summary>
        /// Component-wise product, e.g. (1.5,2)*(2,3) = (3,6); the int and double overloads scale
        /// both components, so (1.5,2)*2 = (3,4).
        /// </summary>
        public static Coordinates3D operator *(Coordinates3D a, Coordinates3D b)
        {
            return new Coordinates3D(a.X * b.X, a.Z * b.Z);
        }

        public static Coordinates3D operator *(Coordinates3D a, int b)
        {
            return new Coordinates3D(a.X * b, a.Z * b);
        }

        public static Coordinates3D operator *(Coordinates3D a, double b)
        {
            return new Coordinates3D(a.X * b, a.Z * b);
        }

        public override string ToString() => "3D(" + X + ", " + Z + ")";
    }
}
