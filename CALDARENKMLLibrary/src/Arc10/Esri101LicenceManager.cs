/*
 * Checks out an ArcGIS licence by passing LicenseUtils a fixed list of product codes to try.
 */
using ESRI.ArcGIS.esriSystem;

namespace CALDAREN.KML.Library.Arc10
{
    public class Esri101LicenceManager : ILicenseManager
    {
        public LicenseCheckoutResult Checkout()
        {
            // Order matters: the first code reported available is the one initialized, so ArcView
            // is preferred over ArcEditor and ArcInfo.
            var launchSequence = new[] { 
                esriLicenseProductCode.esriLicenseProductCodeArcView,
                esriLicenseProductCode.esriLicenseProductCodeArcEditor,
                esriLicenseProductCode.esriLicenseProductCodeArcInfo
            };

            return LicenseUtils.TryCheckoutLicense(launchSequence);
        }
    }
}
