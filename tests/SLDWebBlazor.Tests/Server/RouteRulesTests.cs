/*
 * Checks the stub server's route endpoints over HTTP, mostly by matching one answer against
 * another. For example, every nearest or searched segment must also appear in the plain segment
 * list for its route and scale. Get turns a 204 into null, and Segments wraps the list call the
 * other tests compare against. The tests cover sheet tiling per scale, nearest segment by
 * milepost, coordinates and address, quick search filters, diagnostics and the page fallback.
 */
#nullable enable
using System.Net;
using System.Net.Http.Json;
using SLDWebBlazor.Shared.Dtos;
using SLDWebBlazor.Tests.Support;
using Xunit;

namespace SLDWebBlazor.Tests.Server;

/// <summary>
/// The stub server's route rules the browsing, filter, deep link, geolocate and diagnostics jobs
/// rest on: segments per scale, nearest segment, distance units, address search, quick search.
/// </summary>
[Collection(nameof(StubServer))]
public class RouteRulesTests(StubServer server)
{
    private readonly HttpClient _http = server.CreateApiClient();

    private async Task<T?> Get<T>(string url)
    {
        var response = await _http.GetAsync(url);
        response.EnsureSuccessStatusCode();
        // A 204 has no body to parse, so it comes back as null. Any other non-success status
        // throws.
        return response.StatusCode == HttpStatusCode.NoContent ? default : await response.Content.ReadFromJsonAsync<T>();
    }

    private Task<List<SLDSegmentDto>> Segments(string sri, string scale) => Get<List<SLDSegmentDto>>($"api/Route/Segment/{sri}/{scale}")!;

    [Theory]
    [InlineData("Scale1", 1, 0.375)]
    [InlineData("Scale2", 2, 0.75)]
    [InlineData("Scale3", 3, 1.5)]
    [InlineData("Scale4", 4, 3.0)]
    public async Task Segments_cover_each_route_in_sheets_of_the_scale_sorted_and_without_gaps(string scale, int scaleNumber, double sheet)
    {
        var layouts = new HashSet<string>();
        // Goes through every road of every category, so the tiling rules must hold for all routes
        // and not only I-901.
        foreach (var category in (await Get<List<SLDCategoryDto>>("api/Route/Category"))!)
        foreach (var road in (await Get<List<SLDRoadDto>>($"api/Route/Road/{category.CategoryId}"))!)
        {
            var segments = await Segments(road.Sri, scale);
            // The route length is the MpEnd of the last Scale1 sheet. Example: I-901 ends at 4.2,
            // so Scale1 needs ceil(4.2 / 0.375) = ceil(11.2) = 12 sheets, the last one running
            // from 4.125 to 4.2.
            var length = (await Segments(road.Sri, "Scale1")).Last().MpEnd;
            Assert.Equal(0m, segments[0].MpStart);
            Assert.Equal(length, segments[^1].MpEnd);
            Assert.Equal((int)Math.Ceiling((double)length / sheet), segments.Count);
            for (var i = 0; i < segments.Count; i++)
            {
                var s = segments[i];
                Assert.Equal((road.CategoryId, road.Sri, scaleNumber), (s.CategoryId, s.Sri, s.Scale));
                Assert.Contains(s.SheetLayoutType, new[] { "L", "P" });
                // Only the last sheet may be shorter than the scale's length, and the check
                // against the previous MpEnd rules out gaps and overlaps.
                Assert.True(s.MpEnd > s.MpStart && s.MpEnd - s.MpStart <= (decimal)sheet);
                if (i > 0)
                    Assert.Equal(segments[i - 1].MpEnd, s.MpStart);
                layouts.Add(s.SheetLayoutType);
            }
        }
        // Across all routes both the landscape and the portrait layout must appear.
        Assert.Equal(2, layouts.Count);
        Assert.Empty(await Segments("UNKNOWN", scale));
    }

    [Theory]
    [InlineData("0.2", 0.0)]
    [InlineData("0.375", 0.375)] // a shared end belongs to the next sheet
    [InlineData("1.200", 1.125)]
    [InlineData("4.2", 4.125)] // the route's end
    [InlineData("9", 4.125)] // past the end: the last sheet
    [InlineData("-1", 0.0)]
    public async Task Nearest_segment_to_a_milepost_is_an_entry_of_the_list(string milepost, double start)
    {
        // A milepost equal to a sheet's end picks the following sheet. Values below 0 or past the
        // end clamp to the first or last sheet.
        var segment = await Get<SLDSegmentDto>($"api/Route/Segment/nearest/00000901__/Scale1?milepost={milepost}");
        Assert.Equal((decimal)start, segment!.MpStart);
        Assert.Contains(segment, await Segments("00000901__", "Scale1"));
        Assert.Null(await Get<SLDSegmentDto>("api/Route/Segment/nearest/UNKNOWN/Scale1?milepost=1"));
    }

    // 40.0860/-74.3712 lies 0.0476 mi (251 ft, 76.6 m) west of I-901 at milepost 2.460.
    [Theory]
    [InlineData(300, "Feet", true)]
    [InlineData(200, "Feet", false)]
    [InlineData(80, "Meters", true)]
    [InlineData(70, "Meters", false)]
    [InlineData(0.1, "Kilometers", true)]
    [InlineData(0.05, "Miles", true)]
    [InlineData(0.04, "Miles", false)]
    public async Task Nearest_segment_to_coordinates_is_within_the_distance_in_its_unit(double distance, string unit, bool found)
    {
        // The point is 0.0476 mi from the road, which is about 251 ft or 76.6 m. So 300 ft, 80 m,
        // 0.1 km (100 m) and 0.05 mi reach it, while 200 ft, 70 m and 0.04 mi return 204.
        var segment = await Get<GeoLocateSLDSegmentDto>($"api/Route/Segment/nearest/40.0860/-74.3712/{distance}/{unit}/Scale2");
        if (!found)
        {
            Assert.Null(segment);
            return;
        }
        Assert.Equal(("00000901__", 2.460m), (segment!.Point.Sri, segment.Point.Milepost));
        Assert.InRange(segment.Point.Distance, 0.046, 0.049);
        Assert.Contains(segment, await Segments("00000901__", "Scale2"));
        // The returned sheet must contain the matched milepost, with the start included and the
        // end excluded.
        Assert.True(segment.MpStart <= 2.46m && 2.46m < segment.MpEnd);
    }

    [Fact]
    public async Task Address_search_tells_unknown_address_from_no_road_near()
    {
        // Every search allows 5 miles. A null Candidate means the address was not found, and a
        // Candidate with a null Segment means no road lies within 5 miles.
        async Task<GeoLocateAddressSegmentDto> Search(string address, string? region, string? zip) =>
            (await (await _http.PostAsJsonAsync("api/Route/Segment/nearest/5/Miles/Scale1",
                new GeoLocateAddressDto { Address = address, Region = region, Postal = zip })).EnsureSuccessStatusCode()
                .Content.ReadFromJsonAsync<GeoLocateAddressSegmentDto>())!;

        var found = await Search("100 example st.", "NJ", "08540");
        Assert.Equal((40.0860m, -74.3712m), (found.Candidate!.Location!.Latitude, found.Candidate.Location.Longitude));
        Assert.Contains(found.Segment!, await Segments("00000901__", "Scale1"));
        // The same street resolves in Brookside but not in Lakeview, so Region takes part in the
        // match.
        Assert.Equal("11000512__", (await Search("7 Mill Road", "Brookside", null)).Segment!.Sri);
        Assert.Null((await Search("7 Mill Road", "Lakeview", null)).Candidate);
        Assert.Null((await Search("1 Nowhere Road", null, null)).Candidate);
        var far = await Search("1200 Far Away Lane", "Lakeview", "08570");
        Assert.NotNull(far.Candidate);
        Assert.Null(far.Segment);
    }

    [Fact]
    public async Task Quick_search_narrows_categories_roads_and_segments()
    {
        async Task<List<int>> Categories(string filter) => (await Get<List<SLDCategoryDto>>($"api/Route/Search/Category/{filter}"))!.Select(c => c.CategoryId).ToList();
        async Task<List<decimal>> Starts(string filter) => (await Get<List<SLDSegmentDto>>($"api/Route/Search/Segment/{filter}"))!.Select(s => s.MpStart).ToList();

        // An empty streetName filters nothing. "main" and "MAIN" both narrow the results, so the
        // name match ignores case.
        Assert.Equal(new[] { 1, 2, 3 }, await Categories("0/0/Scale1?streetName="));
        Assert.Equal(new[] { 2, 3 }, await Categories("0/0/Scale1?streetName=main"));
        Assert.Equal(new[] { 3 }, await Categories("13/0/Scale1?streetName="));
        Assert.Equal(new[] { "00000350__" }, (await Get<List<SLDRoadDto>>("api/Route/Search/Road/0/0/2/Scale1?streetName=MAIN"))!.Select(r => r.Sri));
        Assert.Empty((await Get<List<SLDRoadDto>>("api/Route/Search/Road/13/0/2/Scale1?streetName="))!);
        // Route 350: Main Street 0-2.0, Ashford Township (county 12) 3.0-5.0; CR 512: Cedar County 1.1-2.0.
        Assert.Equal(new[] { 0m, 0.375m, 0.75m, 1.125m, 1.5m, 1.875m }, await Starts("0/0/00000350__/Scale1?streetName=main"));
        // On Scale4 the 3.0 to 5.0 span touches only the sheet starting at 3. The 0 to 3 sheet is
        // left out because a shared end belongs to the next sheet.
        Assert.Equal(new[] { 3m }, await Starts("0/1202/00000350__/Scale4?streetName="));
        // The 0.75 to 1.125 sheet is included because it overlaps the Cedar County span starting
        // at 1.1.
        Assert.Equal(new[] { 0.75m, 1.125m, 1.5m, 1.875m }, await Starts("13/0/11000512__/Scale1?streetName="));
        Assert.Empty(await Starts("12/0/00000350__/Scale1?streetName=main"));
        // With no filter, the search returns as many segments as the plain list for that scale.
        Assert.Equal((await Segments("00000350__", "Scale3")).Count, (await Starts("0/0/00000350__/Scale3?streetName=")).Count);
    }

    [Fact]
    public async Task Diagnostics_show_the_connection_string_only_for_the_host_name_and_the_user_is_anonymous()
    {
        // The key is posted as a JSON string body. Only the machine's host name returns a
        // connection string.
        async Task<DiagnosticsDto> Diagnostics(string key) =>
            (await (await _http.PostAsJsonAsync("api/App/Diagnostics", key)).Content.ReadFromJsonAsync<DiagnosticsDto>())!;

        var plain = await Diagnostics("");
        // The version must have four dot-separated parts.
        Assert.Equal(4, plain.Version.Split('.').Length);
        Assert.NotNull(plain.LastRefresh);
        Assert.Null(plain.ConnectionString);
        Assert.Null((await Diagnostics("not-the-host")).ConnectionString);
        Assert.NotNull((await Diagnostics(Environment.MachineName)).ConnectionString);
        // No signed-in user gives 204 rather than an error.
        Assert.Equal(HttpStatusCode.NoContent, (await _http.GetAsync("api/App/User")).StatusCode);
    }

    [Theory]
    [InlineData("", true)]
    [InlineData("00000901__/1.125/1", true)]
    [InlineData("Feature/curb/00000901__/1001", true)]
    [InlineData("ClearServerCache", true)]
    [InlineData("api/App/Unknown", false)]
    [InlineData("api/Route/Segment/00000901__", false)]
    public async Task Page_routes_fall_back_to_the_client_page_but_unknown_api_routes_are_404(string path, bool page)
    {
        // Paths outside the api prefix return the client page, identified by its base href.
        // Unknown api paths, or api paths missing segments, return 404 instead of the page.
        var response = await _http.GetAsync(path);
        Assert.Equal(page ? HttpStatusCode.OK : HttpStatusCode.NotFound, response.StatusCode);
        if (page)
            Assert.Contains("<base href=\"/SheetViewer/\"", await response.Content.ReadAsStringAsync());
    }
}
