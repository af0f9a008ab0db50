/*
 * County mileage for a route sums end minus start over each municipality range in the county and
 * drops routes with zero. Every report ends with a Total row, a missing format means Pdf, and only
 * non-PDF files get a download name.
 */
using System.Globalization;
using SLDWebBlazor.Server.Model;
using SLDWebBlazor.Server.StandIns;

namespace SLDWebBlazor.Server.Api;

/// <summary>
/// api/Report/...: mileage per route, statewide or in one county, computed from the routes'
/// municipality ranges and drawn by the <see cref="ReportRenderer"/> stand-in.
/// </summary>
public static class ReportApi
{
    public static void Map(IEndpointRouteBuilder api)
    {
        var group = api.MapGroup("Report");

        group.MapGet("StatewideMileage", (string? format, DataStore store) =>
            Report(format, "Statewide mileage", store.Data.Network.Routes.Select(r => (r, r.Length)), store.Data));

        group.MapGet("CountyMileage/{countyName}", (string countyName, string? format, DataStore store) =>
        {
            var data = store.Data;
            var county = data.Network.Counties.FirstOrDefault(c => string.Equals(c.Name, countyName.Trim(), StringComparison.OrdinalIgnoreCase));
            if (county == null)
                return Results.NotFound();
            var munis = data.Network.Municipalities.Where(m => m.CountyCode == county.CountyCode).Select(m => m.MunicipalCode).ToHashSet();
            var miles = data.Network.Routes.Select(r => (r, r.Munis.Where(m => munis.Contains(m.Key)).Sum(m => m.Value[1] - m.Value[0]))).Where(x => x.Item2 > 0);
            return Report(format, $"{county.Name} County mileage", miles, data);
        });
    }

    private static IResult Report(string? format, string title, IEnumerable<(NetworkRoute Route, decimal Miles)> miles, StubData data)
    {
        string M(decimal value) => value.ToString("0.000", CultureInfo.InvariantCulture);
        var list = miles.ToList();
        var rows = list.Select(x => new[]
        {
            x.Route.Sri, x.Route.SldName, data.Network.Categories.FirstOrDefault(c => c.CategoryId == x.Route.CategoryId)?.Category ?? "", M(x.Miles),
        }).ToList();
        rows.Add(new[] { "Total", "", "", M(list.Sum(x => x.Miles)) });
        var file = ReportRenderer.Render(format ?? "Pdf", title, new[] { "SRI", "Route", "Category", "Miles" }, rows);
        return file is { } f
            ? Results.File(f.Content, f.ContentType, f.ContentType == "application/pdf" ? null : $"{title.Replace(' ', '_')}.{f.Extension}")
            : Results.BadRequest();
    }
}
