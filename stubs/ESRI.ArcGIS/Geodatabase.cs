// Stand-in for ArcObjects' geodatabase, which can't be had here: NetTopologySuite, DataTable and GDAL do the work.
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using ESRI.ArcGIS.DataSourcesFile;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using NetTopologySuite.IO.Esri;
using ProjNet.CoordinateSystems;
using Nts = NetTopologySuite.Geometries;

namespace ESRI.ArcGIS.Geodatabase
{
    public enum esriDatasetType { esriDTFeatureClass }
    public interface IWorkspaceFactory { IFeatureWorkspace OpenFromFile(string fileName, int hWnd); }
    public interface IWorkspace { IEnumDatasetName get_DatasetNames(esriDatasetType datasetType); }
    public interface IFeatureWorkspace { IFeatureClass OpenFeatureClass(string name); }
    public interface IFeatureClass { IFeatureCursor Search(IQueryFilter filter, bool recycling); }
    public interface IFeatureCursor { IFeature NextFeature(); }
    public interface IFeature { IGeometry Shape { get; } }
    public interface IQueryFilter { string WhereClause { get; set; } }
    public interface IEnumDatasetName { IDatasetName Next(); }
    public interface IDatasetName { string Name { get; } }

    public class QueryFilterClass : IQueryFilter { public string WhereClause { get; set; } }

    // Recycling: the enumeration is itself the current feature or dataset name.
    class Enumeration : IFeatureCursor, IFeature, IEnumDatasetName, IDatasetName
    {
        readonly IEnumerator<object> _items;
        public Enumeration(IEnumerable<object> items) { _items = items.GetEnumerator(); }
        public IFeature NextFeature() => _items.MoveNext() ? this : null;
        public IDatasetName Next() => _items.MoveNext() ? this : null;
        public IGeometry Shape => (IGeometry)_items.Current;
        public string Name => (string)_items.Current;
    }

    class ShapefileFeatureClass : IFeatureClass
    {
        internal string Path;

        /// <summary>
        /// Recycling is ignored: every feature is the same object, whose Shape changes on the next
        /// call. ArcObjects instead gives a new feature per call when recycling is false.
        /// </summary>
        public IFeatureCursor Search(IQueryFilter filter, bool recycling)
        {
            var table = new DataTable();
            var shapes = new List<GeometryClass>();
            using (var reader = Shapefile.OpenRead(Path))
            {
                var reference = reader.Projection == null ? null : new SpatialReference { CoordinateSystem = new CoordinateSystemFactory().CreateFromWkt(reader.Projection) };
                foreach (var field in reader.Fields) table.Columns.Add(field.Name, typeof(object));
                while (reader.Read())
                {
                    table.Rows.Add(reader.Fields.Select(field => field.Value).ToArray());
                    var shape = reader.Geometry is Nts.Point point ? new PointClass { X = point.X, Y = point.Y } : (GeometryClass)new PolygonClass
                    {
                        Parts = Enumerable.Range(0, reader.Geometry.NumGeometries).Select(i => (Nts.Polygon)reader.Geometry.GetGeometryN(i))
                            .Select(part => new[] { part.Shell }.Concat(part.Holes).Select(ring => new RingClass
                            {
                                Point = ring.Coordinates.Select(xy => (IPoint)new PointClass { X = xy.X, Y = xy.Y }).ToList()
                            }).ToList()).ToList()
                    };
                    shape.SpatialReference = reference;
                    shapes.Add(shape);
                }
            }
            // The where clause follows DataTable.Select expression syntax, not ArcObjects' SQL for
            // the data source.
            return new Enumeration(table.Select(filter?.WhereClause).Select(row => shapes[table.Rows.IndexOf(row)]));
        }
    }
}

namespace ESRI.ArcGIS.ADF
{
    // Nothing here holds a COM reference to release.
    public class ComReleaser : System.IDisposable
    {
        /// <summary>
        /// Does nothing, unlike ArcObjects' ComReleaser, which releases each managed COM object on
        /// Dispose.
        /// </summary>
        public void ManageLifetime(object o) { }
        public void Dispose() { }
    }
}

namespace ESRI.ArcGIS.DataSourcesFile
{
    public class ShapefileWorkspaceFactory : IWorkspaceFactory
    {
        public IFeatureWorkspace OpenFromFile(string fileName, int hWnd) => new ShapefileWorkspace { Folder = fileName };
    }

    public class ShapefileWorkspaceFactoryClass : ShapefileWorkspaceFactory { }

    class ShapefileWorkspace : IFeatureWorkspace
    {
        internal string Folder;
        public virtual IFeatureClass OpenFeatureClass(string name) => new ShapefileFeatureClass { Path = Path.Combine(Folder, name + ".shp") };
    }
}

namespace ESRI.ArcGIS.DataSourcesGDB
{
    public class FileGDBWorkspaceFactoryClass : IWorkspaceFactory
    {
        /// <summary>
        /// ArcObjects reads the geodatabase directly. Here GDAL's ogrinfo and ogr2ogr must be
        /// runnable, and each open converts into a new random temp folder.
        /// </summary>
        public IFeatureWorkspace OpenFromFile(string fileName, int hWnd) => new FileGdbWorkspace { Gdb = fileName, Folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()) };
    }

    // A layer is converted into a shapefile in a temporary folder and read from there.
    class FileGdbWorkspace : ShapefileWorkspace, IWorkspace
    {
        internal string Gdb;

        public IEnumDatasetName get_DatasetNames(esriDatasetType datasetType) => new Enumeration(
            Regex.Matches(Gdal("ogrinfo", "-ro", "-q", Gdb), @"^(?:\d+|Layer): (.+?)(?: \(.*\))?$", RegexOptions.Multiline).Cast<Match>().Select(match => match.Groups[1].Value));

        public override IFeatureClass OpenFeatureClass(string name)
        {
            Gdal("ogr2ogr", "-overwrite", "-f", "ESRI Shapefile", Folder, Gdb, name);
            return base.OpenFeatureClass(name);
        }

        string Gdal(string tool, params string[] arguments)
        {
            var process = Process.Start(new ProcessStartInfo(tool, "\"" + string.Join("\" \"", arguments) + "\"") { UseShellExecute = false, RedirectStandardOutput = true });
            var output = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            return process.ExitCode == 0 ? output : throw new IOException(tool + " failed");
        }
    }
}
