using System.Globalization;
using SLDWebBlazor.Shared.Utils;

namespace SLDWebBlazor.Server.Api;

/// <summary>
/// Reading path values as the client writes them (decimals by string interpolation, enum names)
/// and answering "none" with 204.
/// </summary>
public static class Values
{
    public static decimal? Dec(string? value) =>
        decimal.TryParse(value, NumberStyles.Number | NumberStyles.AllowExponent, CultureInfo.InvariantCulture, out var d) ? d : null;

    public static SheetScale? Scale(string? value) =>
        Enum.TryParse<SheetScale>(value, true, out var scale) && scale != SheetScale.Undefined && Enum.IsDefined(scale) ? scale : null;

    public static IResult JsonOrNoContent(object? value) => value == null ? Results.NoContent() : Results.Json(value);
}
