using System.Globalization;
using System.Text;
using SLDWebBlazor.Server.StandIns;
using SLDWebBlazor.Shared.Dtos;
using SLDWebBlazor.Shared.Utils;

namespace SLDWebBlazor.Server.Api;

/// <summary>
/// api/Sheet/...: the sheet SVG (drawn by the <see cref="SheetRenderer"/> stand-in), and the
/// printable sheet, created under a key and fetched back (the <see cref="PrintStore"/> stand-in).
/// </summary>
public static class SheetApi
{
    public static void Map(IEndpointRouteBuilder api)
    {
        var group = api.MapGroup("Sheet");

        group.MapGet("{sri}/{mpStart}/{mpEnd}/{scale:int}/{legend}", (string sri, string mpStart, string mpEnd, int scale, string legend, HttpRequest request, DataStore store) =>
            Render(store, sri, mpStart, mpEnd, scale, legend, request) is { } svg ? Results.Text(svg, "image/svg+xml", Encoding.UTF8) : Results.NotFound());

        // The self-contained sheet to print: the same SVG, drawn with the features listed.
        group.MapMethods("Download/Create/{sri}/{mpStart}/{mpEnd}/{scale:int}/{legend}/{layout}", new[] { "GET", "POST" },
            (string sri, string mpStart, string mpEnd, int scale, string legend, HttpRequest request, DataStore store, PrintStore prints) =>
            {
                if (Render(store, sri, mpStart, mpEnd, scale, legend, request) is not { } svg)
                    return Results.NotFound();
                var filename = string.Create(CultureInfo.InvariantCulture, $"{sri}_{Values.Dec(mpStart):0.000}_{Values.Dec(mpEnd):0.000}.svg");
                var key = prints.Add(filename, Encoding.UTF8.GetBytes(svg), "image/svg+xml");
                return Results.Json(new DownloadableFileDescriptorDto { Key = key, Filename = filename });
            });

        group.MapGet("Download/Get/{filename}", (string filename, string? key, bool? attachment, HttpResponse response, PrintStore prints) =>
            prints.Result(response, key, filename, attachment == true));
    }

    /// <summary>Null when the route, range, scale or legend is unknown.</summary>
    private static string? Render(DataStore store, string sri, string mpStart, string mpEnd, int scale, string legend, HttpRequest request)
    {
        var data = store.Data;
        if (!data.Routes.TryGetValue(sri, out var route) || Values.Dec(mpStart) is not { } s || Values.Dec(mpEnd) is not { } e || e < s
            || scale.ToSheetScale() == SheetScale.Undefined || !Enum.TryParse<SheetLegendType>(legend, true, out var legendType))
            return null;
        List<int> Ids(string name) => request.Query[name].ToString().Split(',', StringSplitOptions.RemoveEmptyEntries)
            .Select(v => int.TryParse(v, out var id) ? id : -1).Where(id => id >= 0).ToList();
        // "features" absent: everything; present (even empty): only the listed ones.
        var features = request.Query.ContainsKey("features")
            ? request.Query["features"].ToString().Split(',', StringSplitOptions.RemoveEmptyEntries).ToHashSet()
            : null;
        return SheetRenderer.Render(data, route, s, e, scale.ToSheetScale(), legendType, Ids("latts"), Ids("patts"), features);
    }
}
