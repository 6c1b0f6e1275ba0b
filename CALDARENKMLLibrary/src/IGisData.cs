using System.Collections.Generic;

namespace CALDAREN.KML.Library
{
    /// <summary>
    /// Implementations read features from a file geodatabase workspace or a shapefile folder;
    /// filter defaults to null, so callers may omit the where clause.
    /// </summary>
    public interface IGisData
    {
        /// <summary>
        /// Retrieves Polygons from Path and Optional Filter
        /// </summary>
        /// <param name="path">Valid filegeodatabase workspace or Valid Shapefile folder</param>
        /// <param name="filter">Valid where clause in SQL</param>
        IEnumerable<Polygon> GatherPolygons(string path, string filter = null);


        /// <summary>
        /// Retrieves Points from Path and Optional Filter
        /// </summary>
        /// <param name="path">Valid filegeodatabase workspace or Valid Shapefile folder</param>
        /// <param name="filter">Valid where clause in SQL</param>
        IEnumerable<Point> GatherPoints(string path, string filter = null);
    }
}
