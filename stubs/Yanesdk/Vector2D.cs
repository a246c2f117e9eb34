// Stand-in for the Yanesdk library's Yanesdk.Math.Vector2D, which no package registry serves.
// It holds only the members that Memoscatter calls, written from those callers.
namespace Yanesdk.Math
{
    /// <summary>
    /// A two-dimensional vector; a value type, so an assignment copies it.
    /// </summary>
    public struct Vector2D
    {
        public double X;
        public double Y;

        public Vector2D(double x, double y)
        {
            X = x;
            Y = y;
        }

        /// <summary>
        /// The squared length, X² + Y².
        /// </summary>
        public double SizeSquare()
        {
            return X * X + Y * Y;
        }

        /// <summary>
        /// The straight-line distance to another point.
        /// </summary>
        public double Distance(Vector2D to)
        {
            double dx = to.X - X;
            double dy = to.Y - Y;
            return System.Math.Sqrt(dx * dx + dy * dy);
        }
    }
}
