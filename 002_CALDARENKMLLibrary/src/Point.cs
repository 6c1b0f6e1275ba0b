namespace CALDAREN.KML.Library
{
    /// <summary>
    /// A position read from a layer: X is longitude and Y latitude once projected to WGS 84.
    /// </summary>
    public class Point
    {
        public double X { get; }
        public double Y { get; }

        public Point(double x, double y)
        {
            X = x;
            Y = y;
        }
    }
}
