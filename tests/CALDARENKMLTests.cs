/*
 * xUnit tests that write temporary shapefiles with NetTopologySuite. They check licence refusal,
 * layer reading and reprojection, and where-clause selection. They also run the full create-KMZ
 * flow through MainViewModel with a dialog service that records calls, and read a layer back from
 * a file geodatabase made by ogr2ogr. Each layer and output gets a fresh random temp path, so no
 * test depends on another's files.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Xml.Linq;
using CALDAREN.KML.Application;
using CALDAREN.KML.Application.KML;
using CALDAREN.KML.Application.ViewModel;
using CALDAREN.KML.Library;
using NetTopologySuite.Features;
using NetTopologySuite.IO;
using NetTopologySuite.IO.Esri;
using Xunit;

namespace CALDAREN.KML.Tests
{
    public class CALDARENKMLTests
    {
        static readonly XNamespace K = "http://www.opengis.net/kml/2.2";

        // Features with HEAT 1, 2, 3... in a new folder.
        static string Layer(string name, string projection, params string[] wkts)
        {
            // A random folder per call keeps repeated layers of the same name apart.
            var path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName(), name + ".shp");
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            // Features are numbered from 1 in HEAT, so "HEAT > 1" skips the first.
            Shapefile.WriteAllFeatures(wkts.Select((wkt, i) => new Feature(new WKTReader().Read(wkt), new AttributesTable { { "HEAT", i + 1 } })), path, projection);
            return path;
        }

        /// <summary>
        /// Transverse Mercator with central meridian -123 and false easting 500000, so easting
        /// 500000 lies on longitude -123.
        /// </summary>
        static string PerimeterInUtm10() => Layer("HeatPerimeter", "PROJCS[\"\",GEOGCS[\"\",DATUM[\"\",SPHEROID[\"\",6378137,298.257223563]],PRIMEM[\"\",0],UNIT[\"\",0.0174532925199433]],PROJECTION[\"Transverse_Mercator\"]," +
            "PARAMETER[\"Central_Meridian\",-123],PARAMETER[\"Scale_Factor\",0.9996],PARAMETER[\"False_Easting\",500000],UNIT[\"\",1]]",
            "POLYGON((500000 4000000, 500000 4010000, 510000 4010000, 510000 4000000, 500000 4000000), (502000 4002000, 504000 4002000, 504000 4004000, 502000 4002000))");

        /// <summary>
        /// No .prj is written because the coordinates are already longitude and latitude.
        /// </summary>
        static string PointsInLongitudeLatitude() => Layer("IsolatedHeat", null, "POINT(-121 38)", "POINT(-122 39)", "POINT(-123 40)");

        /// <summary>
        /// Records each dialog call in order and answers without user input. Each shapefile request
        /// writes a new perimeter layer, and the KMZ path has no extension.
        /// </summary>
        class UserDialogs : IDialogService
        {
            public readonly List<string> Shown = new List<string>();
            public readonly string KmzPath = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            public string ShowKmzDialog(string defaultFileName = "") => KmzPath;
            public string ShowShapefileDialog() => PerimeterInUtm10();
            public string ShowGdbDialog() => null;
            public void ShowDoneDialog() => Shown.Add("Done");
            public void ShowProcessingDialog() => Shown.Add("Processing");
            public void CloseProcessingDialog() => Shown.Add("Closed");
            public void ShowErrorDialog(string message) => Shown.Add("Error");
            public void ShowExceptionDialog(Exception e) => Shown.Add("Exception");
        }

        [Fact]
        public void BothLicenceManagersAreRefused()
        {
            // Assert.Throws requires exactly Exception, so a derived type fails the test.
            Assert.Throws<Exception>(() => new Library.Arc101.Esri101LicenceManager().Checkout());
            Assert.Throws<Exception>(() => new Library.Arc10.Esri101LicenceManager().Checkout());
        }

        [Fact]
        public void GatherPolygonsKeepsTheHoleInLongitudeLatitude()
        {
            var polygon = new GisData().GatherPolygons(PerimeterInUtm10()).Single();
            // The outer ring's first point at easting 500000 maps to -123, and the hole's at
            // 502000 to about -122.978.
            Assert.Equal(-123, polygon.OuterRing[0].X, 6);
            Assert.Equal(-122.978, polygon.InnerRings.Single()[0].X, 3);
        }

        [Fact]
        public void GatherPointsSelectsByWhereClause()
        {
            // Points 2 and 3 remain, with X values as written.
            Assert.Equal(new[] { -122.0, -123 }, new GisData().GatherPoints(PointsInLongitudeLatitude(), "HEAT > 1").Select(point => point.X));
        }

        [Fact]
        public void Arc10GatherPolygonsDropsTheHole()
        {
            Assert.Empty(new Library.Arc10.GisData().GatherPolygons(PerimeterInUtm10()).Single().InnerRings);
        }

        [Fact]
        public void CreateKmzWritesTheLayersAtTheUtcTimeOrSaysWhatFailed()
        {
            var dialogs = new UserDialogs();
            var viewModel = new MainViewModel(dialogs, new KmzFactory(new GisData()), new KmlTransformer());
            // With no fire name, only the error dialog appears and no file is written.
            viewModel.CreateKmzCommand.Execute(null);
            Assert.Equal(new[] { "Error" }, dialogs.Shown);
            Assert.False(File.Exists(dialogs.KmzPath));

            dialogs.Shown.Clear();
            viewModel.FireName = "Ridge";
            viewModel.FireDate = "2026-08-14";
            viewModel.FireTime = "14:30";
            viewModel.SelectedTimeZone = viewModel.TimeZones.Single(zone => zone.Identifier == "America/Los_Angeles");
            viewModel.Layers[(int)LayerType.HEAT_PERIMETER].ShapefileCommand.Execute(null);
            viewModel.Layers[(int)LayerType.ISOLATED_HEAT].Path = PointsInLongitudeLatitude();
            viewModel.CreateKmzCommand.Execute(null);
            Assert.Equal(new[] { "Processing", "Closed", "Done" }, dialogs.Shown);

            var kml = XElement.Load(new ZipArchive(File.OpenRead(dialogs.KmzPath)).GetEntry("doc.kml").Open());
            Assert.Equal("Ridge", kml.Element(K + "Document").Element(K + "name").Value);
            // 14:30 in Los Angeles in August is UTC-7 daylight time, hence 21:30Z.
            Assert.Equal("2026-08-14T21:30:00Z", kml.Descendants(K + "when").Single().Value);
            Assert.Equal(new[] { "outerBoundaryIs", "innerBoundaryIs" }, kml.Descendants(K + "Polygon").Single().Elements().Select(ring => ring.Name.LocalName));
            // The first Point comes from the isolated heat layer's first feature, since polygons
            // hold no Point elements.
            Assert.Equal("-121,38", kml.Descendants(K + "Point").First().Value);

            dialogs.Shown.Clear();
            viewModel.FireTime = "noon";
            viewModel.CreateKmzCommand.Execute(null);
            // DateTime.Parse rejects "noon", and the processing window is closed before the
            // exception dialog.
            Assert.Equal(new[] { "Processing", "Closed", "Exception" }, dialogs.Shown);
        }

        [Fact]
        public void LayerChosenFromGeodatabaseIsRead()
        {
            var shapefile = PerimeterInUtm10();
            var gdb = Path.ChangeExtension(shapefile, ".gdb");
            // Copies the UTM perimeter shapefile into a new file geodatabase.
            Process.Start(new ProcessStartInfo("ogr2ogr", $"-f OpenFileGDB {gdb} {shapefile}") { UseShellExecute = false }).WaitForExit();
            var viewModel = new GdbLayerSelectionViewModel(GisData.GatherLayerNames(gdb));
            string chosen = null;
            viewModel.OnLayerSelected += name => chosen = name;
            // Turns the picked name into a layer path as DialogService does, which expects
            // OnLayerSelected to have fired first.
            viewModel.Close += () => chosen = Path.Combine(gdb, chosen);
            viewModel.SelectedLayer = viewModel.Layers.Single();
            viewModel.CloseCommand.Execute(null);
            // The hole survives the trip through the geodatabase.
            Assert.Single(new GisData().GatherPolygons(chosen).Single().InnerRings);
        }
    }
}
