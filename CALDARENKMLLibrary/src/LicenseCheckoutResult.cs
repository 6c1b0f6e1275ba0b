/*
 * Outcome of a licence checkout; App shows Message when it fails.
 */
namespace CALDAREN.KML.Library
{
    public class LicenseCheckoutResult
    {
        public bool IsCheckedOut { get; set; }
        public string Message { get; set; }
    }
}
