/*
 * One point with Sri, milepost and coordinates, plus a Distance held as double while the other
 * numbers are decimal.
 */
namespace SLDWebBlazor.Shared.Dtos
{
    public class GeoLocateSldPointDto : DTOBase
    {
        public int Id { get; set; }
        public string? Sri { get; set; }
        public decimal Milepost { get; set; }
        public decimal Latitude { get; set; }
        public decimal Longitude { get; set; }
        public double Distance { get; set; }
    }
}
