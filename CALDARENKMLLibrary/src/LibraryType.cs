/*
 * Names two library kinds as enum values.
 */
namespace CALDAREN.KML.Library
{
    public enum LibraryType
    {
        /// <summary>
        /// Esri is zero, so default(LibraryType) is Esri.
        /// </summary>
        Esri,
        Gdal
    }
}
