/*
 * Minimal IFeatureDto holding a feature id plus its Sri, starting milepost and starting
 * coordinates, without change notification.
 */
namespace SLDWebBlazor.Shared.Dtos
{
    public class FeatureDto: IFeatureDto
    {
        public int FeatureId { get; set; }
        public string? Sri { get; set; }
        public decimal? MpStart { get; set; }
        public decimal? LatStart { get; set; }
        public decimal? LonStart { get; set; }
    }
}
