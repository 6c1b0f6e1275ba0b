// Stand-in for ArcObjects' geodatabase and its shapefile and file geodatabase workspaces, which can't be
// had here: shapefiles are read with NetTopologySuite.IO.Esri.Shapefile, where clauses are evaluated by
// System.Data's DataTable, and file geodatabases are listed and converted with GDAL's ogrinfo and ogr2ogr.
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
    public interface IWorkspaceFactory { IWorkspace OpenFromFile(string fileName, int hWnd); }
    public interface IWorkspace { IEnumDatasetName get_DatasetNames(esriDatasetType datasetType); }
    public interface IFeatureWorkspace { IFeatureClass OpenFeatureClass(string name); }
    public interface IFeatureClass { IFeatureCursor Search(IQueryFilter filter, bool recycling); }
    public interface IFeatureCursor { IFeature NextFeature(); }
    public interface IFeature { IGeometry Shape { get; } }
    public interface IQueryFilter { string WhereClause { get; set; } }
    public interface IEnumDatasetName { IDatasetName Next(); }
    public interface IDatasetName { string Name { get; } }

    public class QueryFilterClass : IQueryFilter
    {
        public string WhereClause { get; set; }
    }

    class DatasetName : IDatasetName
    {
        public string Name { get; set; }
    }

    class EnumDatasetName : IEnumDatasetName
    {
        readonly IEnumerator<string> _names;
        public EnumDatasetName(IEnumerable<string> names) { _names = names.GetEnumerator(); }
        public IDatasetName Next() => _names.MoveNext() ? new DatasetName { Name = _names.Current } : null;
    }

    /// <summary>
    /// A recycling cursor: the cursor itself is the feature, whose Shape moves on with NextFeature.
    /// </summary>
    class FeatureCursor : IFeatureCursor, IFeature
    {
        readonly IEnumerator<IGeometry> _shapes;
        public FeatureCursor(IEnumerable<IGeometry> shapes) { _shapes = shapes.GetEnumerator(); }
        public IFeature NextFeature() => _shapes.MoveNext() ? this : null;
        public IGeometry Shape => _shapes.Current;
    }

    class ShapefileFeatureClass : IFeatureClass
    {
        readonly string _path;
        public ShapefileFeatureClass(string path) { _path = path; }

        public IFeatureCursor Search(IQueryFilter filter, bool recycling)
        {
            var table = new DataTable();
            var shapes = new List<GeometryClass>();
            using (var reader = Shapefile.OpenRead(_path))
            {
                var reference = reader.Projection == null ? null : new SpatialReference { CoordinateSystem = new CoordinateSystemFactory().CreateFromWkt(reader.Projection) };
                foreach (var field in reader.Fields) table.Columns.Add(field.Name, typeof(object));
                while (reader.Read())
                {
                    table.Rows.Add(reader.Fields.Select(field => field.Value).ToArray());
                    var shape = Shape(reader.Geometry);
                    shape.SpatialReference = reference;
                    shapes.Add(shape);
                }
            }
            return new FeatureCursor(table.Select(filter?.WhereClause).Select(row => shapes[table.Rows.IndexOf(row)]));
        }

        static GeometryClass Shape(Nts.Geometry geometry)
        {
            if (geometry is Nts.Point point) return new PointClass { X = point.X, Y = point.Y };
            var polygon = new PolygonClass();
            for (var i = 0; i < geometry.NumGeometries; i++)
            {
                var part = (Nts.Polygon)geometry.GetGeometryN(i);
                polygon.Parts.Add(new[] { part.Shell }.Concat(part.Holes).Select(Ring).ToList());
            }
            return polygon;
        }

        static RingClass Ring(Nts.LineString line)
        {
            var ring = new RingClass();
            foreach (var coordinate in line.Coordinates) ring.Point.Add(new PointClass { X = coordinate.X, Y = coordinate.Y });
            return ring;
        }
    }
}

namespace ESRI.ArcGIS.DataSourcesFile
{
    public class ShapefileWorkspaceFactory : IWorkspaceFactory
    {
        public IWorkspace OpenFromFile(string fileName, int hWnd) => new ShapefileWorkspace(fileName);
    }

    public class ShapefileWorkspaceFactoryClass : ShapefileWorkspaceFactory { }

    class ShapefileWorkspace : IWorkspace, IFeatureWorkspace
    {
        protected readonly string Folder;
        public ShapefileWorkspace(string folder) { Folder = folder; }
        public virtual IEnumDatasetName get_DatasetNames(esriDatasetType datasetType) => new EnumDatasetName(Directory.GetFiles(Folder, "*.shp").Select(Path.GetFileNameWithoutExtension));
        public virtual IFeatureClass OpenFeatureClass(string name) => new ShapefileFeatureClass(Path.Combine(Folder, name + ".shp"));
    }
}

namespace ESRI.ArcGIS.DataSourcesGDB
{
    public class FileGDBWorkspaceFactoryClass : IWorkspaceFactory
    {
        public IWorkspace OpenFromFile(string fileName, int hWnd) => new FileGdbWorkspace(fileName);
    }

    /// <summary>
    /// Lists a file geodatabase's layers with ogrinfo; a layer is converted by ogr2ogr into a shapefile
    /// in a temporary folder and read from there.
    /// </summary>
    class FileGdbWorkspace : ShapefileWorkspace
    {
        readonly string _gdb;
        public FileGdbWorkspace(string gdb) : base(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())) { _gdb = gdb; }

        public override IEnumDatasetName get_DatasetNames(esriDatasetType datasetType) => new EnumDatasetName(
            Regex.Matches(Gdal("ogrinfo", "-ro", "-q", _gdb), @"^\d+: (.+?)(?: \(.*\))?$", RegexOptions.Multiline).Cast<Match>().Select(match => match.Groups[1].Value));

        public override IFeatureClass OpenFeatureClass(string name)
        {
            Gdal("ogr2ogr", "-overwrite", "-f", "ESRI Shapefile", Folder, _gdb, name);
            return base.OpenFeatureClass(name);
        }

        static string Gdal(string tool, params string[] arguments)
        {
            var process = Process.Start(new ProcessStartInfo(tool, string.Join(" ", arguments.Select(argument => "\"" + argument + "\"")))
                { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true });
            var output = process.StandardOutput.ReadToEnd();
            var error = process.StandardError.ReadToEnd();
            process.WaitForExit();
            if (process.ExitCode != 0) throw new IOException(tool + ": " + error);
            return output;
        }
    }
}
