/*
 * Store code paired with its coordinates and a distance, all held as strings.
 */
namespace MemberShip.Data
{
    public class DTO_StoreGps
    {
        public string StoreCode { get; set; }
        public string Latitude_Y { get; set; }
        public string Longitude_X { get; set; }
        public string Distance { get; set; }
    }
}
