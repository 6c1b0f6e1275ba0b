/*
 * Plain data holder that pairs a time zone name with an identifier string.
 */
namespace CALDAREN.KML.Application.ViewModel
{
    public class CaldarenTimeZone
    {
        public string Name { get; set; }
        public string Identifier { get; set; }
        public CaldarenTimeZone()
        {

        }
    }
}
