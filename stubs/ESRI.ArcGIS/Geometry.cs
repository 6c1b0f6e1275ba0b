// Stand-in for ArcObjects' geometry, which can't be had here: Project reprojects in place with ProjNET.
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
    public interface IPolygon4 : IGeometry { IGeometryCollection ExteriorRingBag { get; } IGeometryCollection get_InteriorRingBag(IRing exteriorRing); }

    public class SpatialReference : ISpatialReference { internal CoordinateSystem CoordinateSystem; }

    public class SpatialReferenceEnvironment : ISpatialReferenceFactory3
    {
        /// <summary>
        /// Only code 4326 works, and others throw, unlike ArcObjects, which accepts its full range
        /// of factory codes.
        /// </summary>
        public ISpatialReference CreateSpatialReference(int factoryCode) => factoryCode == 4326
            ? new SpatialReference { CoordinateSystem = GeographicCoordinateSystem.WGS84 }
            : throw new NotSupportedException("EPSG " + factoryCode);
    }

    public class SpatialReferenceEnvironmentClass : SpatialReferenceEnvironment { }

    public abstract class GeometryClass : IGeometry
    {
        internal SpatialReference SpatialReference; // none without a .prj: Project leaves the shape as it is
        internal abstract IEnumerable<PointClass> Points { get; }

        public void Project(ISpatialReference newReferenceSystem)
        {
            if (SpatialReference == null) return;
            var target = (SpatialReference)newReferenceSystem;
            var transform = new CoordinateTransformationFactory().CreateFromCoordinateSystems(SpatialReference.CoordinateSystem, target.CoordinateSystem).MathTransform;
            foreach (var point in Points)
            {
                (point.X, point.Y) = transform.Transform(point.X, point.Y);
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
        public IList<IPoint> Point { get; internal set; }
        public int PointCount => Point.Count;
        internal override IEnumerable<PointClass> Points => Point.Cast<PointClass>();
    }

    public class GeometryBagClass : IGeometryCollection
    {
        public IList<IGeometry> Geometry { get; internal set; }
        public int GeometryCount => Geometry.Count;
    }

    public class PolygonClass : GeometryClass, IPolygon4
    {
        internal List<List<RingClass>> Parts; // each an exterior ring, then its holes
        public IGeometryCollection ExteriorRingBag => new GeometryBagClass { Geometry = Parts.Select(part => (IGeometry)part[0]).ToList() };
        public IGeometryCollection get_InteriorRingBag(IRing exteriorRing) => new GeometryBagClass { Geometry = Parts.First(part => part[0] == exteriorRing).Skip(1).ToList<IGeometry>() };
        internal override IEnumerable<PointClass> Points => Parts.SelectMany(part => part).SelectMany(ring => ring.Points);
    }
}
