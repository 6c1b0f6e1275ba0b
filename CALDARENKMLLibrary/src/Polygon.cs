/*
 * A mutable polygon whose rings are plain point lists. KmlTransformer writes OuterRing as
 * outerBoundaryIs and each entry of InnerRings as innerBoundaryIs, in list order.
 */
using System.Collections.Generic;

namespace CALDAREN.KML.Library
{
    // An outer ring with the holes inside it.
    public class Polygon
    {
        public List<Point> OuterRing { get; } = new List<Point>();
        public List<List<Point>> InnerRings { get; } = new List<List<Point>>();

        public Polygon() { }
        public Polygon(IEnumerable<Point> outerRing) { OuterRing.AddRange(outerRing); }
        public void AddOuterRingPoint(Point point) => OuterRing.Add(point);
        public void AddInnerRing(List<Point> innerRing) => InnerRings.Add(innerRing);
    }
}
