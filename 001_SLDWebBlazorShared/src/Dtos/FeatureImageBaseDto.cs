/*
 * Shared metadata for feature photos: year, road and direction, camera and series, image name,
 * photo Sri, start coordinates and capture time. Subclasses add the feature id, mileposts and
 * their own id-based equality.
 */
namespace SLDWebBlazor.Shared.Dtos;

public class FeatureImageBaseDto : IImageProperties, IFeatureImageProperties
{
    public int? Year { get; set; }
    public string? Sri { get; set; }
    public string? RdName { get; set; }
    public string? Direction { get; set; }
    public string? ImageName { get; set; }
    public string? Camera { get; set; }
    public int? Series { get; set; }
    public string? RdType { get; set; }
    public string? PhotoSri { get; set; }
    public decimal? LatStart { get; set; }
    public decimal? LonStart { get; set; }
    public DateTime? PointTime { get; set; }
}
