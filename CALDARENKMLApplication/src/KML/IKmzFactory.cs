/*
 * Builder-style factory for KMZ output. Setters take an output path, one shapefile path for each
 * heat or area-of-interest layer, and the fire name, date, time and timezone identifier as text.
 * Build receives the IKmlTransformer that it works with.
 */
namespace CALDAREN.KML.Application.KML
{
    public interface IKmzFactory
    {
        void SetPath(string path);
        void SetHeatPerimeterPath(string shapefilePath);
        void SetIntenseHeatPath(string shapeFilePath);
        void SetScatteredHeatPath(string shapeFilePath);
        void SetIsolatedHeatPath(string shapeFilePath);
        void SetCloudAoiPath(string shapeFilePath);
        void SetNoDataAoiPath(string shapeFilePath);
        void SetFireName(string fireName);
        void SetFireDate(string date);
        void SetFireTime(string time);
        void SetTimezoneIdentifier(string identifier);
        void Build(IKmlTransformer kmlTransformer);
        void SetPossibleHeatPath(string shapeFilePath);
    }
}
