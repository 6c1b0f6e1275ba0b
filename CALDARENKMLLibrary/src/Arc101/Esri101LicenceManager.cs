/*
 * Checks out the first available ArcGIS licence, trying Basic, then Standard, then Advanced,
 * unless a product is already initialised.
 */
using ESRI.ArcGIS.esriSystem;

namespace CALDAREN.KML.Library.Arc101
{
    public class Esri101LicenceManager : ILicenseManager
    {
        public LicenseCheckoutResult Checkout()
        {
            esriLicenseProductCode[] licenses = { esriLicenseProductCode.esriLicenseProductCodeBasic, esriLicenseProductCode.esriLicenseProductCodeStandard, esriLicenseProductCode.esriLicenseProductCodeAdvanced };
            return LicenseUtils.TryCheckoutLicense(licenses);
        }
    }
}
