namespace CALDAREN.KML.Library
{
    /// <summary>
    /// Whether a licence was checked out, and the product or status that tells why.
    /// </summary>
    public class LicenseCheckoutResult
    {
        public bool IsCheckedOut { get; set; }
        public string Message { get; set; }
    }
}
