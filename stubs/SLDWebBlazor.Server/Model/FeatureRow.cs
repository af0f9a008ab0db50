namespace SLDWebBlazor.Server.Model;

/// <summary>
/// One imaged feature (or curb ramp) with what the routes filter and sort on, its DTO and its
/// photos' DTOs.
/// </summary>
public class FeatureRow
{
    public FeatureFamily Family { get; init; } = null!;
    public int Id { get; init; }
    /// <summary>The parent route's sri.</summary>
    public string Sri { get; init; } = "";
    /// <summary>The parent milepost (start).</summary>
    public decimal Mp { get; init; }
    public decimal? MpEnd { get; init; }
    public long RowIndex { get; init; }
    public decimal Lat { get; init; }
    public decimal Lon { get; init; }
    /// <summary>The feature option id the sheet marks it with (curb ramps: left or right).</summary>
    public string? OptionId { get; init; }
    /// <summary>The GPS route's table name (curb ramps: da_curb_ramp_left or _right).</summary>
    public string? Table { get; init; }
    /// <summary>The sheet's data-type: the FeatureTypeNameMap key.</summary>
    public string? SvgType { get; init; }
    public int ClusterId { get; init; }
    public object Dto { get; init; } = null!;
    public List<object> Images { get; } = new();
}
