namespace SLDWebBlazor.Shared.Dtos {
  /// <summary>
  /// A asset inventory image properties.
  /// properties of asset
  /// </summary>
  public interface IFeatureImageProperties : IImageProperties {
    decimal? LatStart { get; set; }
    decimal? LonStart { get; set; }
    /// <summary>
    /// Time the image point was recorded, if known.
    /// </summary>
    DateTime? PointTime { get; set; }
  }

  /// <summary>
  /// An image properties.
  /// properties of image
  /// </summary>
  public interface IImageProperties {
    int? Year { get; set; }
    string Sri { get; set; }
    string RdName { get; set; }
    string Direction { get; set; }
    string ImageName { get; set; }
    string Camera { get; set; }
    int? Series { get; set; }
    string RdType { get; set; }
    string PhotoSri { get; set; }
  }

}
