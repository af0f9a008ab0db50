using SLDWebBlazor.Shared.Dtos;

namespace SLDWebBlazor.Server.Model;

/// <summary>
/// The shape of Data/features.json: how the imaged features are laid along every route, the
/// generic features, the feature options and the attribute names.
/// </summary>
public class FeatureData
{
    /// <summary>Keyed by <see cref="FeatureFamily.Name"/>.</summary>
    public Dictionary<string, FamilySpec> Families { get; set; } = new();
    /// <summary>LatStart/LonStart are filled on load from the route geometry.</summary>
    public List<GenericFeatureDto> Generic { get; set; } = new();
    public List<FeatureOptionDto> FeatureOptions { get; set; } = new();
    public List<string> PrimaryAttributes { get; set; } = new();
    public List<string> SecondaryAttributes { get; set; } = new();
}
