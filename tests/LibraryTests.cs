using System;
using System.IO;
using System.Linq;
using CALDAREN.KML.Library;
using NetTopologySuite.Features;
using NetTopologySuite.IO;
using NetTopologySuite.IO.Esri;
using Xunit;

namespace CALDAREN.KML.Tests
{
    public class LibraryTests
    {
        /// <summary>
        /// Writes a layer from WKT into a new folder, each feature with HEAT 1, 2, 3…; a .prj only when a projection is given.
        /// </summary>
        internal static string Layer(string name, string projection, params string[] wkts)
        {
            var path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName(), name + ".shp");
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            Shapefile.WriteAllFeatures(wkts.Select((wkt, i) => new Feature(new WKTReader().Read(wkt), new AttributesTable { { "HEAT", i + 1 } })), path, projection);
            return path;
        }

        internal static string PerimeterInUtm10() => Layer("HeatPerimeter", "PROJCS[\"WGS_1984_UTM_Zone_10N\",GEOGCS[\"GCS_WGS_1984\",DATUM[\"D_WGS_1984\",SPHEROID[\"WGS_1984\",6378137.0,298.257223563]],PRIMEM[\"Greenwich\",0.0],UNIT[\"Degree\",0.0174532925199433]]," +
            "PROJECTION[\"Transverse_Mercator\"],PARAMETER[\"False_Easting\",500000.0],PARAMETER[\"False_Northing\",0.0],PARAMETER[\"Central_Meridian\",-123.0],PARAMETER[\"Scale_Factor\",0.9996],PARAMETER[\"Latitude_Of_Origin\",0.0],UNIT[\"Meter\",1.0]]",
            "POLYGON((500000 4000000, 500000 4010000, 510000 4010000, 510000 4000000, 500000 4000000), (502000 4002000, 504000 4002000, 504000 4004000, 502000 4004000, 502000 4002000))");

        internal static string PointsInLongitudeLatitude() => Layer("IsolatedHeat", null, "POINT(-121 38)", "POINT(-121.5 38.5)", "POINT(-122 39)");

        [Fact]
        public void BothLicenceManagersAreRefused()
        {
            Assert.Equal("Can not find an avaliable license", Assert.Throws<Exception>(() => new Library.Arc101.Esri101LicenceManager().Checkout()).Message);
            Assert.Equal("Can not find an avaliable license", Assert.Throws<Exception>(() => new Library.Arc10.Esri101LicenceManager().Checkout()).Message);
        }

        [Fact]
        public void GatherPolygonsKeepsTheHoleInLongitudeLatitude()
        {
            var polygon = new GisData().GatherPolygons(PerimeterInUtm10()).Single();
            Assert.Equal(5, polygon.OuterRing.Count);
            Assert.Equal(-123, polygon.OuterRing[0].X, 6);
            Assert.Equal(36.1447, polygon.OuterRing[0].Y, 4);
            Assert.Equal(5, polygon.InnerRings.Single().Count);
            Assert.InRange(polygon.InnerRings[0][0].X, -122.98, -122.97);
        }

        [Fact]
        public void GatherPointsSelectsByWhereClause()
        {
            var points = new GisData().GatherPoints(PointsInLongitudeLatitude(), "HEAT > 1").ToList();
            Assert.Equal(new[] { -121.5, -122 }, points.Select(point => point.X));
            Assert.Equal(new[] { 38.5, 39 }, points.Select(point => point.Y));
        }

        [Fact]
        public void Arc10GatherPolygonsDropsTheHole()
        {
            var polygon = new Library.Arc10.GisData().GatherPolygons(PerimeterInUtm10()).Single();
            Assert.Equal(5, polygon.OuterRing.Count);
            Assert.Empty(polygon.InnerRings);
        }
    }
}
