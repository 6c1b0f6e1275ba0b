/*
 * Lists the seven layer kinds: five heat categories and two area-of-interest masks.
 */
namespace CALDAREN.KML.Application
{
    public enum LayerType
    {
        HEAT_PERIMETER,
        INTENSE_HEAT,
        ISOLATED_HEAT,
        SCATTERED_HEAT,
        CLOUD_AOI,
        NO_DATA_AOI,
        POSSIBLE_HEAT
    }
}
