/*
 * Reads shapefile or file-geodatabase features, projects each to WGS84 and converts it to the
 * library's Point and Polygon types. Both public gatherers pull from the lazy GatherFeatures
 * iterator, so nothing opens until the caller enumerates, and the ComReleaser frees the workspace
 * and cursor when enumeration ends or the enumerator is disposed.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.DataSourcesFile;
using ESRI.ArcGIS.DataSourcesGDB;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;

namespace CALDAREN.KML.Library
{
    public class GisData : IGisData
    {
        /// <summary>
        /// Each exterior ring becomes its own output Polygon with only the holes that belong to it,
        /// so a feature with two outer parts yields two Polygons; the cast throws on non-polygon
        /// shapes.
        /// </summary>
        public IEnumerable<Polygon> GatherPolygons(string path, string filter = null)
        {
            foreach (IPolygon4 polygon in GatherFeatures(path, filter).Cast<IPolygon4>())
            {
                var exteriorBag = (IGeometryCollection)polygon.ExteriorRingBag;

                for (var i = 0; i < exteriorBag.GeometryCount; i++)
                {
                    var exteriorRing = exteriorBag.Geometry[i];
                    var outPolygon = new Polygon();
                    IEnumerable<Point> outerRingPoints = GatherPointsFromGeometryCollection((IPointCollection)exteriorRing);        
                    foreach (Point point in outerRingPoints)
                    {
                        outPolygon.AddOuterRingPoint(point);
                    }
                    // Passing the exterior ring fetches only the holes inside that part, not those
                    // of the whole feature.
                    var interiorBag = (IGeometryCollection)polygon.get_InteriorRingBag((IRing)exteriorRing);
                    for (var innerRingIndex = 0; innerRingIndex < interiorBag.GeometryCount; innerRingIndex++)
                    {
                        var innerRing = interiorBag.Geometry[innerRingIndex];
                        outPolygon.AddInnerRing(GatherPointsFromGeometryCollection((IPointCollection)innerRing).ToList());
                    }
                    yield return outPolygon;
                }
            }
        }

        public IEnumerable<Point> GatherPoints(string path, string filter = null)
        {
            // Every shape must be a point; after projection X and Y are WGS84 longitude and
            // latitude.
            return GatherFeatures(path, filter).Cast<IPoint>().Select(point => new Point(point.X, point.Y));
        }

        static IEnumerable<IGeometry> GatherFeatures(string path, string filter)
        {
            ISpatialReferenceFactory3 spatialReferenceFactory =
                new SpatialReferenceEnvironmentClass();
            // 4326 is the EPSG code for WGS84.
            ISpatialReference wgs84 = spatialReferenceFactory.CreateSpatialReference(4326);
            // A file geodatabase layer is named by its path inside the .gdb folder.
            var factory = Path.GetDirectoryName(path).EndsWith(".gdb")
                ? (IWorkspaceFactory)new FileGDBWorkspaceFactoryClass() : new ShapefileWorkspaceFactoryClass();
            using (var comReleaser = new ComReleaser())
            {
                var workspace = (IFeatureWorkspace) factory.OpenFromFile(Path.GetDirectoryName(path), 0);
                comReleaser.ManageLifetime(workspace);
                // C:\data\roads.shp opens class roads in workspace C:\data, and
                // C:\data\x.gdb\roads opens roads in geodatabase C:\data\x.gdb.
                var featureClass = workspace.OpenFeatureClass(Path.GetFileNameWithoutExtension(path));
                // A null filter returns every feature; otherwise the text is an attribute where
                // clause.
                IFeatureCursor cursor = featureClass.Search(filter == null ? null : new QueryFilterClass { WhereClause = filter }, true);
                comReleaser.ManageLifetime(cursor);
                IFeature feature;
                while ((feature = cursor.NextFeature()) != null)
                {
                    IGeometry geometry = feature.Shape;
                    
                    // Project rewrites the geometry in place into WGS84.
                    geometry.Project(wgs84);
                    yield return geometry;
                }
            }
        }

        public static List<string> GatherLayerNames(string gdbPath)
        {
            // gdbPath is the .gdb folder itself, and only feature class names are listed.
            var datasetNames = ((IWorkspace)new FileGDBWorkspaceFactoryClass().OpenFromFile(gdbPath, 0)).get_DatasetNames(esriDatasetType.esriDTFeatureClass);
            var layerNames = new List<string>();
            IDatasetName datasetName;
            while ((datasetName = datasetNames.Next()) != null)
            {
                layerNames.Add(datasetName.Name);
            }
            return layerNames;
        }

        /// <summary>
        /// Copies each vertex's X and Y lazily, in index order.
        /// </summary>
        static IEnumerable<Point> GatherPointsFromGeometryCollection(IPointCollection pointCollection)
        {
            for (int j = 0; j < pointCollection.PointCount; j++)
            {
                IPoint point = pointCollection.Point[j];
                yield return new Point(point.X, point.Y);
            }
        }
    }
}
