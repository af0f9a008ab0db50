/*
 * CurbRamp stands alone outside Stepped. CurbRampIntersection is the one stepped family with no
 * OptionId, Table, ImageType or ImageRoute, and SignMount also has no ImageRoute.
 */
using SLDWebBlazor.Shared.Dtos;

namespace SLDWebBlazor.Server.Model;

/// <summary>
/// One imaged feature family: its name in the API routes, its feature option id, its table name
/// (the GPS route's featureName and the sheet's data-type), its DTOs, and the first id of its rows.
/// </summary>
public class FeatureFamily
{
    public string Name { get; init; } = "";
    public string? OptionId { get; init; }
    public string? Table { get; init; }
    public Type DtoType { get; init; } = typeof(object);
    public Type? ImageType { get; init; }
    public string IdProperty { get; init; } = "";
    /// <summary>The single-photo route (api/Feature/{ImageRoute}/{sri}/{id}); null for those with their own.</summary>
    public string? ImageRoute { get; init; }
    public bool Linear { get; init; }
    public int IdBase { get; init; }

    public static readonly FeatureFamily CurbRamp = new()
    {
        Name = "CurbRamp", DtoType = typeof(CurbRampDto), ImageType = typeof(CurbRampFeatureImageDto), IdProperty = nameof(CurbRampDto.CurbRampId), IdBase = 7000
    };

    /// <summary>The ten families the viewers step through, in the order their rows are made.</summary>
    public static readonly IReadOnlyList<FeatureFamily> Stepped = new List<FeatureFamily>
    {
        new() { Name = "Curb", OptionId = "curb", Table = "v4MMS_da_curb_dv", DtoType = typeof(CurbDto), ImageType = typeof(CurbFeatureImageDto), IdProperty = nameof(CurbDto.CurbId), ImageRoute = "CurbImage", Linear = true, IdBase = 1000 },
        new() { Name = "CurbRampIntersection", DtoType = typeof(CurbRampIntersectionDto), IdProperty = nameof(CurbRampIntersectionDto.CurbRampIntersectionId), IdBase = 2000 },
        new() { Name = "Guiderail", OptionId = "guiderail", Table = "v4MMS_da_guiderail_dv", DtoType = typeof(GuiderailDto), ImageType = typeof(GuiderailFeatureImageDto), IdProperty = nameof(GuiderailDto.GuiderailId), ImageRoute = "GuiderailImage", Linear = true, IdBase = 3000 },
        new() { Name = "Attenuator", OptionId = "attenuators", Table = "v4MMS_da_attenuator_dv", DtoType = typeof(AttenuatorDto), ImageType = typeof(AttenuatorFeatureImageDto), IdProperty = nameof(AttenuatorDto.AttenuatorId), ImageRoute = "AttenuatorImage", IdBase = 4000 },
        new() { Name = "Inlet", OptionId = "inlet", Table = "V4MMS_da_inlet_dv", DtoType = typeof(InletDto), ImageType = typeof(InletFeatureImageDto), IdProperty = nameof(InletDto.InletId), ImageRoute = "InletImage", IdBase = 5000 },
        new() { Name = "Island", OptionId = "island", Table = "v4MMS_da_island_pave_dv", DtoType = typeof(IslandDto), ImageType = typeof(IslandFeatureImageDto), IdProperty = nameof(IslandDto.IslandId), ImageRoute = "IslandImage", Linear = true, IdBase = 6000 },
        new() { Name = "Manhole", OptionId = "manhole", Table = "v4MMS_da_manhole_dv", DtoType = typeof(ManholeDto), ImageType = typeof(ManholeFeatureImageDto), IdProperty = nameof(ManholeDto.ManholeId), ImageRoute = "ManholeImage", IdBase = 8000 },
        new() { Name = "Noisewall", OptionId = "noisebarrier", Table = "v4MMS_da_noisewall_dv", DtoType = typeof(NoisewallDto), ImageType = typeof(NoisewallFeatureImageDto), IdProperty = nameof(NoisewallDto.NoisewallId), ImageRoute = "NoisewallImage", Linear = true, IdBase = 9000 },
        new() { Name = "Sidewalk", OptionId = "sidewalk", Table = "v4MMS_da_sidewalk_dv", DtoType = typeof(SidewalkDto), ImageType = typeof(SidewalkFeatureImageDto), IdProperty = nameof(SidewalkDto.SidewalkId), ImageRoute = "SidewalkImage", Linear = true, IdBase = 10000 },
        new() { Name = "SignMount", OptionId = "sign", Table = "v4MMS_da_sign", DtoType = typeof(SignMountDto), ImageType = typeof(SignFeatureImageDto), IdProperty = nameof(SignMountDto.SignMountId), IdBase = 11000 },
    };
}
