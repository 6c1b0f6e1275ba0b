/*
 * An immutable coordinate pair; KML writes X, then Y.
 */
namespace CALDAREN.KML.Library
{
    public class Point
    {
        public double X { get; }
        public double Y { get; }
        public Point(double x, double y) { X = x; Y = y; }
    }
}
