/*
 * Builds a KML 2.2 document with LINQ to XML: the fire's name and timestamp, then one Folder per
 * layer, named after the LayerType value. Each shape becomes a Placemark holding either a Point or
 * a Polygon with outer and inner LinearRings. The input arrives as a plain object and is cast to a
 * tuple, so any other argument throws InvalidCastException.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using CALDAREN.KML.Library;

namespace CALDAREN.KML.Application.KML
{
    // KML 2.2 of KmzFactory's (fire name, UTC time, layers).
    public class KmlTransformer : IKmlTransformer
    {
        private static readonly XNamespace Kml = "http://www.opengis.net/kml/2.2";

        public IEnumerable<char> Transform(Object dataSource)
        {
            var (fireName, time, layers) = ((string, DateTime, Dictionary<LayerType, List<object>>))dataSource;
            // The Z in the format is literal and the time is not converted here, so it must
            // already be UTC, as KmzFactory.Build makes it. Any shape that is not a Point is cast
            // to Polygon, so another type throws.
            return new XElement(Kml + "kml", new XElement(Kml + "Document",
                new XElement(Kml + "name", fireName),
                new XElement(Kml + "TimeStamp", new XElement(Kml + "when", time.ToString("yyyy-MM-ddTHH:mm:ssZ", CultureInfo.InvariantCulture))),
                layers.Select(layer => new XElement(Kml + "Folder",
                    new XElement(Kml + "name", layer.Key),
                    layer.Value.Select(shape => new XElement(Kml + "Placemark",
                        shape is Point point
                            ? new XElement(Kml + "Point", Coordinates(new[] { point }))
                            : new XElement(Kml + "Polygon", Boundary("outerBoundaryIs", ((Polygon)shape).OuterRing),
                                ((Polygon)shape).InnerRings.Select(ring => Boundary("innerBoundaryIs", ring))))))))).ToString();
        }

        private static XElement Boundary(string name, IEnumerable<Point> ring) =>
            new XElement(Kml + name, new XElement(Kml + "LinearRing", Coordinates(ring)));

        private static XElement Coordinates(IEnumerable<Point> points) =>
            new XElement(Kml + "coordinates", string.Join(" ", points.Select(point => string.Format(CultureInfo.InvariantCulture, "{0},{1}", point.X, point.Y))));
    }
}
