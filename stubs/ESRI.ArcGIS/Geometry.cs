// Stand-in for ArcObjects' geometry, which can't be had here: points, rings and polygons read from a
// layer, reprojected in place from the layer's .prj with ProjNET.
using System;
using System.Collections.Generic;
using System.Linq;
using ProjNet.CoordinateSystems;
using ProjNet.CoordinateSystems.Transformations;

namespace ESRI.ArcGIS.Geometry
{
    public interface ISpatialReference { }
    public interface ISpatialReferenceFactory3 { ISpatialReference CreateSpatialReference(int factoryCode); }
    public interface IGeometry { void Project(ISpatialReference newReferenceSystem); }
    public interface IPoint : IGeometry { double X { get; } double Y { get; } }
    public interface IPointCollection { int PointCount { get; } IList<IPoint> Point { get; } }
    public interface IRing : IGeometry, IPointCollection { }
    public interface IGeometryCollection { int GeometryCount { get; } IList<IGeometry> Geometry { get; } }

    public interface IPolygon4 : IGeometry
    {
        IGeometryCollection ExteriorRingBag { get; }
        IGeometryCollection get_InteriorRingBag(IRing exteriorRing);
    }

    public class SpatialReference : ISpatialReference
    {
        internal CoordinateSystem CoordinateSystem;
    }

    public class SpatialReferenceEnvironment : ISpatialReferenceFactory3
    {
        public ISpatialReference CreateSpatialReference(int factoryCode) => factoryCode == 4326
            ? new SpatialReference { CoordinateSystem = GeographicCoordinateSystem.WGS84 }
            : throw new NotSupportedException("Only EPSG 4326 is known: " + factoryCode);
    }

    public class SpatialReferenceEnvironmentClass : SpatialReferenceEnvironment { }

    /// <summary>
    /// A shape without a spatial reference (a layer without .prj) is left as it is by Project.
    /// </summary>
    public abstract class GeometryClass : IGeometry
    {
        internal SpatialReference SpatialReference;
        internal abstract IEnumerable<PointClass> Points { get; }

        public void Project(ISpatialReference newReferenceSystem)
        {
            if (SpatialReference == null) return;
            var target = (SpatialReference)newReferenceSystem;
            var transform = new CoordinateTransformationFactory().CreateFromCoordinateSystems(SpatialReference.CoordinateSystem, target.CoordinateSystem).MathTransform;
            foreach (var point in Points)
            {
                var xy = transform.Transform(new[] { point.X, point.Y });
                point.X = xy[0];
                point.Y = xy[1];
            }
            SpatialReference = target;
        }
    }

    public class PointClass : GeometryClass, IPoint
    {
        public double X { get; internal set; }
        public double Y { get; internal set; }
        internal override IEnumerable<PointClass> Points => new[] { this };
    }

    public class RingClass : GeometryClass, IRing
    {
        public IList<IPoint> Point { get; } = new List<IPoint>();
        public int PointCount => Point.Count;
        internal override IEnumerable<PointClass> Points => Point.Cast<PointClass>();
    }

    public class GeometryBagClass : IGeometryCollection
    {
        public GeometryBagClass(IEnumerable<IGeometry> geometries) { Geometry = geometries.ToList(); }
        public IList<IGeometry> Geometry { get; }
        public int GeometryCount => Geometry.Count;
    }

    /// <summary>
    /// Each part is an exterior ring followed by its holes.
    /// </summary>
    public class PolygonClass : GeometryClass, IPolygon4
    {
        internal readonly List<List<RingClass>> Parts = new List<List<RingClass>>();
        public IGeometryCollection ExteriorRingBag => new GeometryBagClass(Parts.Select(part => part[0]));
        public IGeometryCollection get_InteriorRingBag(IRing exteriorRing) => new GeometryBagClass(Parts.First(part => part[0] == exteriorRing).Skip(1));
        internal override IEnumerable<PointClass> Points => Parts.SelectMany(part => part).SelectMany(ring => ring.Points);
    }
}
