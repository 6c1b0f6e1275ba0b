/*
 * Declares one license checkout call that returns a LicenseCheckoutResult.
 */
namespace CALDAREN.KML.Library
{
    public interface ILicenseManager
    {
        LicenseCheckoutResult Checkout();
    }
}
