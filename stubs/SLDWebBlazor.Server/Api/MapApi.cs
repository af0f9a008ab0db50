using SLDWebBlazor.Server.StandIns;

namespace SLDWebBlazor.Server.Api;

/// <summary>
/// api/Map/...: stand-in for the map services: the road layer is GeoJSON of the route geometry
/// between two mileposts, and every basemap tile is the same blank tile, so the map loads nothing
/// from outside this machine.
/// </summary>
public static class MapApi
{
    public static void Map(IEndpointRouteBuilder api)
    {
        var group = api.MapGroup("Map");

        // A FeatureCollection with one LineString ([longitude, latitude] pairs); a missing or
        // unreadable milepost means that end of the route.
        group.MapGet("Road/{sri}/{mpStart}/{mpEnd}", (string sri, string mpStart, string mpEnd, DataStore store) =>
        {
            if (!store.Data.Routes.TryGetValue(sri, out var route))
                return Results.NotFound();
            var s = Math.Clamp(Values.Dec(mpStart) ?? 0, 0, route.Length);
            var e = Math.Clamp(Values.Dec(mpEnd) ?? route.Length, s, route.Length);
            var mileposts = new[] { s }.Concat(route.Points.Select(p => p[0]).Where(mp => mp > s && mp < e)).Append(e);
            var coordinates = mileposts.Select(route.Locate).Select(p => new[] { p.Lon, p.Lat }).ToList();
            return Results.Json(new
            {
                type = "FeatureCollection",
                features = new[]
                {
                    new
                    {
                        type = "Feature",
                        properties = new { sri = route.Sri, name = route.SldName, mpStart = s, mpEnd = e },
                        geometry = new { type = "LineString", coordinates },
                    },
                },
            }, contentType: "application/geo+json");
        });

        group.MapGet("Basemap/{value}/{z}/{x}/{y}", () => Results.File(PlaceholderPng.Tile, "image/png"));
    }
}
