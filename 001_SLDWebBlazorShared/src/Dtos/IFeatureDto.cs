/*
 * Shared contract for located features: a read-only FeatureId, plus settable Sri, MpStart and
 * start coordinates; ILinearFeatureDto adds end coordinates. All positions are nullable.
 */
namespace SLDWebBlazor.Shared.Dtos {
  public interface IFeatureDto {
    int FeatureId { get; }
    string Sri { get; set; }
    decimal? MpStart { get; set; }
    decimal? LatStart { get; set; }
    decimal? LonStart { get; set; }
  }

  public interface ILinearFeatureDto : IFeatureDto {
    decimal? LatEnd { get; set; }
    decimal? LonEnd { get; set; }
  }

}
