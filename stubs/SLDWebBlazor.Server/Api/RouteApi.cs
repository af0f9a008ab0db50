/*
 * Every endpoint reads store.Data. Malformed scale, number or distance text gives BadRequest, but
 * the milepost and reverse-address lookups answer NoContent, and a missing milepost counts as 0. A
 * segment matches a search when a municipality or street range starts before the segment's end and
 * ends after its start, and Locate takes the nearest point only when it lies within the given
 * miles.
 */
using SLDWebBlazor.Server.Model;
using SLDWebBlazor.Server.StandIns;
using SLDWebBlazor.Shared.Dtos;
using SLDWebBlazor.Shared.Utils;

namespace SLDWebBlazor.Server.Api;

/// <summary>
/// api/Route/...: categories, roads, segments per scale, the nearest segment (by milepost, by
/// coordinates, by address), video log routes, lookups and the quick search.
/// </summary>
public static class RouteApi
{
    public static void Map(IEndpointRouteBuilder api)
    {
        var group = api.MapGroup("Route");
        group.MapGet("Category", (DataStore store) => store.Data.Network.Categories);
        group.MapGet("Road/{categoryId:int}", (int categoryId, DataStore store) => Roads(store.Data, categoryId, SheetScale.Scale4, 0, 0, ""));

        group.MapGet("Segment/{sri}/{scale}", (string sri, string scale, DataStore store) =>
            Values.Scale(scale) is not { } s ? Results.BadRequest()
            : Results.Json(store.Data.Routes.TryGetValue(sri, out var route) ? store.Data.Segments(route, s) : new List<SLDSegmentDto>()));

        group.MapGet("Segment/nearest/{sri}/{scale}", (string sri, string scale, string? milepost, DataStore store) =>
            Values.Scale(scale) is { } s && store.Data.Routes.TryGetValue(sri, out var route)
                ? Values.JsonOrNoContent(store.Data.NearestSegment(route, s, Values.Dec(milepost) ?? 0))
                : Results.NoContent());

        group.MapGet("Segment/nearest/{lat}/{lon}/{distance}/{unit}/{scale}", (string lat, string lon, string distance, string unit, string scale, DataStore store) =>
        {
            if (Values.Dec(lat) is not { } la || Values.Dec(lon) is not { } lo || Miles(distance, unit) is not { } miles || Values.Scale(scale) is not { } s)
                return Results.BadRequest();
            return Values.JsonOrNoContent(Locate(store.Data, la, lo, miles, s));
        });

        group.MapPost("Segment/nearest/{distance}/{unit}/{scale}", (string distance, string unit, string scale, GeoLocateAddressDto address, DataStore store) =>
        {
            if (Miles(distance, unit) is not { } miles || Values.Scale(scale) is not { } s)
                return Results.BadRequest();
            var candidate = Geocoder.Find(store.Data.Network.Addresses, address);
            return Results.Json(new GeoLocateAddressSegmentDto
            {
                Candidate = candidate,
                Segment = candidate?.Location is { } at ? Locate(store.Data, at.Latitude, at.Longitude, miles, s) : null,
            });
        });

        group.MapGet("VideoLog/{sri}", (string sri, DataStore store) =>
            Values.JsonOrNoContent(store.Data.Network.VideoLogs.FirstOrDefault(v => string.Equals(v.Sri, sri, StringComparison.OrdinalIgnoreCase))));

        group.MapGet("GetAddress/{lat}/{lon}", (string lat, string lon, DataStore store) =>
            Values.Dec(lat) is { } la && Values.Dec(lon) is { } lo
                ? Values.JsonOrNoContent(Geocoder.Reverse(store.Data.Network.Addresses, la, lo))
                : Results.NoContent());

        group.MapGet("Lookup/County", (DataStore store) => store.Data.Network.Counties.DistinctBy(c => c.CountyCode));
        group.MapGet("Lookup/Municipality", (DataStore store) => store.Data.Network.Municipalities);

        // 0 and "" mean no filter, so with none set these give the unfiltered lists.
        group.MapGet("Search/Category/{county:int}/{muni:int}/{scale}", (int county, int muni, string scale, string? streetName, DataStore store) =>
            Values.Scale(scale) is not { } s ? Results.BadRequest()
            : Results.Json(store.Data.Network.Categories.Where(c => Roads(store.Data, c.CategoryId, s, county, muni, streetName).Any()).ToList()));

        group.MapGet("Search/Road/{county:int}/{muni:int}/{categoryId:int}/{scale}", (int county, int muni, int categoryId, string scale, string? streetName, DataStore store) =>
            Values.Scale(scale) is not { } s ? Results.BadRequest() : Results.Json(Roads(store.Data, categoryId, s, county, muni, streetName)));

        group.MapGet("Search/Segment/{county:int}/{muni:int}/{sri}/{scale}", (int county, int muni, string sri, string scale, string? streetName, DataStore store) =>
            Values.Scale(scale) is not { } s ? Results.BadRequest()
            : Results.Json(store.Data.Routes.TryGetValue(sri, out var route) ? FilteredSegments(store.Data, route, s, county, muni, streetName) : new List<SLDSegmentDto>()));
    }

    private static decimal? Miles(string distance, string unit) =>
        Values.Dec(distance) is { } d && Enum.TryParse<DistanceUnit>(unit, true, out var u) && Enum.IsDefined(u) ? u.DistanceInMiles(d) : null;

    /// <summary>
    /// The segment holding the route point nearest the coordinates, if that point is within the
    /// distance; Point.Distance is in miles.
    /// </summary>
    public static GeoLocateSLDSegmentDto? Locate(StubData data, decimal lat, decimal lon, decimal miles, SheetScale scale)
    {
        var (point, distance) = data.Points.Select(p => (p, Geo.Miles(lat, lon, p.Lat, p.Lon))).MinBy(x => x.Item2);
        if (point == null || distance > (double)miles)
            return null;
        var segment = AutoMapper.Map<GeoLocateSLDSegmentDto>(data.NearestSegment(data.Routes[point.Sri], scale, point.Mp)!);
        segment.Point = new GeoLocateSldPointDto
        {
            Id = point.Id, Sri = point.Sri, Milepost = point.Mp, Latitude = point.Lat, Longitude = point.Lon, Distance = distance,
        };
        return segment;
    }

    private static List<SLDRoadDto> Roads(StubData data, int categoryId, SheetScale scale, int county, int muni, string? streetName) =>
        data.Network.Routes.Where(r => r.CategoryId == categoryId && FilteredSegments(data, r, scale, county, muni, streetName).Any())
            .Select(r => new SLDRoadDto { CategoryId = r.CategoryId, Sri = r.Sri, SldName = r.SldName })
            .Distinct(new SriEqualityComparer()).ToList();

    /// <summary>
    /// The route's segments that overlap a range of the municipality (or of any municipality of
    /// the county) and a range of a street whose name contains streetName.
    /// </summary>
    private static List<SLDSegmentDto> FilteredSegments(StubData data, NetworkRoute route, SheetScale scale, int county, int muni, string? streetName)
    {
        var street = streetName?.Trim() ?? "";
        return data.Segments(route, scale).Where(s =>
        {
            bool Overlaps(decimal[] range) => range[0] < s.MpEnd && range[1] > s.MpStart;
            var place = county == 0 && muni == 0 || route.Munis.Any(m => Overlaps(m.Value) && (muni == 0 || m.Key == muni)
                && (county == 0 || data.Network.Municipalities.Any(x => x.MunicipalCode == m.Key && x.CountyCode == county)));
            var named = street == "" || route.Streets.Any(n => Overlaps(n.Value) && n.Key.Contains(street, StringComparison.OrdinalIgnoreCase));
            return place && named;
        }).ToList();
    }
}
