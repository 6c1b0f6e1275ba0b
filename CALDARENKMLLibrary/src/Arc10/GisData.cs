/*
 * Reads shapefile features, reprojects each geometry to WGS84 (EPSG 4326) and converts them into
 * the library's Point and Polygon types. GatherFeatures opens the workspace from the path's
 * directory and the feature class from its file name, optionally filtered by a where clause. It
 * lazily yields each projected shape, which the public methods cast to points or polygons. All
 * iteration is deferred, so nothing is opened until a caller enumerates.
 */
using System.Collections.Generic;
using System.Linq;
using System.IO;
using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.DataSourcesFile;
namespace CALDAREN.KML.Library.Arc10
{
    public class GisData : IGisData
    {
        public IEnumerable<Polygon> GatherPolygons(string path, string filter = null)
        {
            IGeometryCollection geometryCollection;
            foreach (var polygon in GatherFeatures(path, filter).Cast<IPolygon4>())
            {
                // Only exterior rings are read, and each becomes its own Polygon: a feature with
                // three outer rings yields three polygons, and holes are dropped.
                geometryCollection = polygon.ExteriorRingBag as IGeometryCollection;
                for (int i = 0; i < geometryCollection.GeometryCount; i++)
                {
                    yield return new Polygon(GatherPointsFromGeometryCollection(geometryCollection.Geometry[i] as IPointCollection));
                }
            }
        }

        public IEnumerable<Point> GatherPoints(string path, string filter = null)
        {
            // The cast fails during enumeration if the shapefile holds non-point geometry.
            return GatherFeatures(path, filter).Cast<IPoint>().Select(point => new Point(point.X, point.Y));
        }

        static IEnumerable<IGeometry> GatherFeatures(string path, string filter)
        {
            var spatialReferenceFactory = (ISpatialReferenceFactory3)new SpatialReferenceEnvironment();
            var wgs84 = spatialReferenceFactory.CreateSpatialReference(4326);
            IFeatureClass featureClass;
            ShapefileWorkspaceFactory factory;
            IFeatureWorkspace workspace;
            IFeatureCursor cursor;
            IFeature feature;
            IGeometry geometry;

            factory = new ShapefileWorkspaceFactory();
            // The workspace and cursor are released when this block ends, which for an iterator is
            // when the caller finishes or disposes the enumerator.
            using (var comReleaser = new ComReleaser())
            {
                workspace = factory.OpenFromFile(Path.GetDirectoryName(path), 0) as IFeatureWorkspace;
                comReleaser.ManageLifetime(workspace);
                featureClass = workspace.OpenFeatureClass(Path.GetFileNameWithoutExtension(path));
                // A null filter searches all features; true requests a recycling cursor, so the
                // feature object may be reused by the next NextFeature call.
                cursor = featureClass.Search(filter == null ? null : new QueryFilterClass { WhereClause = filter }, true);
                comReleaser.ManageLifetime(cursor);
                while ((feature = cursor.NextFeature()) != null)
                {
                    geometry = feature.Shape;
                    // Project changes the geometry in place rather than returning a new one.
                    geometry.Project(wgs84);
                    yield return geometry;
                }
            }

        }
        static IEnumerable<Point> GatherPointsFromGeometryCollection(IPointCollection pointCollection)
        {
            IPoint point;
            for (int i = 0; i < pointCollection.PointCount; i++)
            {
                point = pointCollection.Point[i];
                yield return new Point(point.X, point.Y);
            }
        }
    }
}
