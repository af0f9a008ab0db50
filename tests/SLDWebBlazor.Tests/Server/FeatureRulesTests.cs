/*
 * Checks the stub server's feature endpoints by calling them over HTTP and comparing the answers
 * with one another, not with fixed tables. Walk pages through every sheet of the route using
 * First/Last and then Next/Prior until a 204, and the theory compares that walk with the reverse
 * walk, the Scale4 walk, the Gps list and whole-route cursor calls. Every request goes through
 * Get, which turns a 204 into null, so "no further feature" and "unknown route" both show up as a
 * null result. The other tests cover curb ramp lookups by cluster, sheet SVG attributes, keyed
 * downloads and the mileage report totals.
 */
#nullable enable
using System.Net;
using System.Net.Http.Json;
using System.Text.Json;
using SLDWebBlazor.Shared.Dtos;
using SLDWebBlazor.Tests.Support;
using Xunit;

namespace SLDWebBlazor.Tests.Server;

/// <summary>
/// The stub server's feature rules the feature viewer, sheet, print and report jobs rest on:
/// Next/Prior/First/Last ordering and cursor, curb ramp intersections by cluster, the sheet's
/// attribute rows and features filter, printing keys, reports.
/// </summary>
[Collection(nameof(StubServer))]
public class FeatureRulesTests(StubServer server)
{
    private const string Sri = "00000901__";
    /// <summary>
    /// The decimal.MinValue and decimal.MaxValue milepost bounds joined by a slash, placed where a
    /// start/end pair goes in a feature URL, so the range covers the whole route.
    /// </summary>
    private const string WholeRoute = "-79228162514264337593543950335/79228162514264337593543950335";
    private readonly HttpClient _http = server.CreateApiClient();

    /// <summary>
    /// A positional record, so Assert.Equal compares cursors by value. Next and Prior take
    /// ParentMpStart and RowIndex to resume from, and FeatureId is what the uniqueness check
    /// counts.
    /// </summary>
    private record Cursor(int FeatureId, decimal ParentMpStart, long RowIndex);

    private async Task<T?> Get<T>(string url)
    {
        // EnsureSuccessStatusCode throws on any non-2xx status, so a 404 fails the test here and
        // never reaches an assertion.
        var response = await _http.GetAsync(url);
        response.EnsureSuccessStatusCode();
        // A 204 has no JSON body to read, so it maps to default, which is null for the reference
        // types used here. Callers treat null as the end of a walk or as "not found".
        return response.StatusCode == HttpStatusCode.NoContent ? default : await response.Content.ReadFromJsonAsync<T>();
    }

    /// <summary>Steps through the route as FeatureViewerBase does: Next (Prior) in the sheet, else First (Last) of the following sheets.</summary>
    private async Task<List<Cursor>> Walk(string family, string scale, bool forward)
    {
        var segments = (await Get<List<SLDSegmentDto>>($"api/Route/Segment/{Sri}/{scale}"))!;
        // Walking backward reverses the sheet order and uses Last/Prior, so its result should be
        // the exact mirror of the forward walk.
        if (!forward)
            segments.Reverse();
        var walked = new List<Cursor>();
        foreach (var s in segments)
        {
            // The range sent with each call is the sheet's own milepost span, so First and Next
            // stay inside that sheet and a null moves the walk on to the next sheet.
            var range = $"{Sri}/{s.MpStart}/{s.MpEnd}";
            var feature = await Get<Cursor>($"api/Feature/{family}/{(forward ? "First" : "Last")}/{range}/{Sri}");
            // The 500-step cap ends the walk if Next keeps returning features, which makes the
            // test fail on its assertions instead of hanging.
            while (feature != null && walked.Count < 500)
            {
                walked.Add(feature);
                feature = await Get<Cursor>($"api/Feature/{family}/{(forward ? "Next" : "Prior")}/{range}/{Sri}/{feature.ParentMpStart}/{feature.RowIndex}");
            }
        }
        return walked;
    }

    [Theory]
    [InlineData("Curb", "v4MMS_da_curb_dv")] // two at each milepost: RowIndex decides
    [InlineData("Manhole", "v4MMS_da_manhole_dv")] // some sheets have none
    [InlineData("SignMount", "v4MMS_da_sign")]
    [InlineData("CurbRampIntersection", null)]
    public async Task Stepping_visits_every_feature_once_in_milepost_and_row_order_across_sheets(string family, string? table)
    {
        var forward = await Walk(family, "Scale1", true);
        Assert.True(forward.Count > 4);
        // OrderBy followed by ThenBy sorts by milepost and then by row. Equality with the walk
        // itself means the server already returned features in that order, including the two curbs
        // that share a milepost.
        Assert.Equal(forward.OrderBy(f => f.ParentMpStart).ThenBy(f => f.RowIndex), forward);
        // If the distinct FeatureId count equals the walk length, no feature was visited twice,
        // even where sheets share an end milepost.
        Assert.Equal(forward.Count, forward.Select(f => f.FeatureId).Distinct().Count());
        // Enumerable.Reverse returns a reversed sequence. List.Reverse would reverse forward in
        // place and return nothing.
        Assert.Equal(Enumerable.Reverse(forward), await Walk(family, "Scale1", false));
        // Scale4 cuts the route into longer sheets, so an equal result shows that sheet boundaries
        // do not change which features are visited or their order.
        Assert.Equal(forward, await Walk(family, "Scale4", true));
        if (table != null)
            Assert.Equal(forward.Select(f => f.FeatureId), (await Get<List<FeatureDto>>($"api/Feature/{table}/Gps/{Sri}/0/4.200"))!.Select(f => f.FeatureId));

        // The standalone page's decimal.MinValue/MaxValue bounds take the whole route; 204 at both ends.
        Assert.Equal(forward[0], await Get<Cursor>($"api/Feature/{family}/First/{Sri}/{WholeRoute}/{Sri}"));
        Assert.Equal(forward[^1], await Get<Cursor>($"api/Feature/{family}/Last/{Sri}/{WholeRoute}/{Sri}"));
        // Next from the first cursor over the whole route must give the second feature of the
        // walk, with no sheet range involved.
        Assert.Equal(forward[1], await Get<Cursor>($"api/Feature/{family}/Next/{Sri}/{WholeRoute}/{Sri}/{forward[0].ParentMpStart}/{forward[0].RowIndex}"));
        Assert.Null(await Get<Cursor>($"api/Feature/{family}/Prior/{Sri}/{WholeRoute}/{Sri}/{forward[0].ParentMpStart}/{forward[0].RowIndex}"));
        Assert.Null(await Get<Cursor>($"api/Feature/{family}/Next/{Sri}/{WholeRoute}/{Sri}/{forward[^1].ParentMpStart}/{forward[^1].RowIndex}"));
        Assert.Null(await Get<Cursor>($"api/Feature/{family}/First/UNKNOWN/{WholeRoute}/UNKNOWN"));
    }

    [Fact]
    public async Task A_curb_ramp_id_finds_its_intersection_through_the_cluster()
    {
        // The two ramp tables must use separate ids. Otherwise one ramp id could lead to two
        // different intersections.
        var left = (await Get<List<FeatureDto>>($"api/Feature/da_curb_ramp_left/Gps/{Sri}/0/4.200"))!;
        var right = (await Get<List<FeatureDto>>($"api/Feature/da_curb_ramp_right/Gps/{Sri}/0/4.200"))!;
        Assert.Empty(left.Select(f => f.FeatureId).Intersect(right.Select(f => f.FeatureId)));
        foreach (var ramp in left.Concat(right))
        {
            // Looks the intersection up by ramp id over the whole route, then loads that
            // intersection's cluster images, which must include the ramp and share the cluster id.
            var intersection = (await Get<CurbRampIntersectionDto>($"api/Feature/CurbRampIntersection/{Sri}/{WholeRoute}/{ramp.FeatureId}"))!;
            var images = (await Get<List<CurbRampFeatureImageDto>>($"api/Feature/CurbRamp/{Sri}/{intersection.ClusterId}"))!;
            Assert.Contains(ramp.FeatureId, images.Select(i => i.CurbRampId));
            Assert.All(images, i => Assert.Equal(intersection.ClusterId, i.ClusterId));
            // Looking the intersection up by its own id within the first sheet (0 to 0.375) must
            // return the same intersection. The assertion expects every ramp's intersection to be
            // found within that range.
            Assert.Equal(intersection.CurbRampIntersectionId,
                (await Get<CurbRampIntersectionDto>($"api/Feature/CurbRampIntersection/{Sri}/0/0.375/{intersection.CurbRampIntersectionId}"))!.CurbRampIntersectionId);
        }
    }

    [Fact]
    public async Task Sheet_draws_the_layouts_attribute_rows_and_only_the_listed_features()
    {
        async Task<string> Sheet(string path, string query)
        {
            var response = await _http.GetAsync($"api/Sheet/{path}?{query}");
            Assert.Equal("image/svg+xml", response.Content.Headers.ContentType!.MediaType);
            return await response.Content.ReadAsStringAsync();
        }
        // Returns the values of every attribute with the given name, in document order, so the
        // assertions can check row order and repeated ids.
        static List<string> Values(string svg, string attribute) =>
            System.Text.RegularExpressions.Regex.Matches(svg, $"{attribute}=\"([^\"]*)\"").Select(m => m.Groups[1].Value).ToList();

        // I-901 is landscape, Route 350 portrait: each takes its own list, in order, blank rows kept.
        var landscape = await Sheet($"{Sri}/1.875/2.250/1/SLD", "latts=3%2C900%2C101%2C900&patts=5");
        Assert.Equal(new[] { "3", "900", "101", "900" }, Values(landscape, "data-attribute-id"));
        Assert.Contains(">Shoulder Width<", landscape);
        // The portrait sheet takes patts (5, 1) and ignores latts=3.
        Assert.Equal(new[] { "5", "1" }, Values(await Sheet("00000350__/0/3.000/4/MMS", "latts=3&patts=5%2C1"), "data-attribute-id"));

        // Everything in the viewer, among it the route link to the crossing route.
        Assert.Contains("data-sri=\"00000350__\" data-mp=\"2.606\"", landscape);
        Assert.Contains("data-feature-id=\"curb_ramp_left\" data-type=\"da_curb_ramp\"", landscape);
        Assert.Contains("sld-mp-label", landscape);
        // The curb features in the same milepost range are the expected data-id list for a sheet
        // filtered to curbs only.
        var curbs = (await Get<List<FeatureDto>>($"api/Feature/v4MMS_da_curb_dv/Gps/{Sri}/1.875/2.250"))!.Select(f => f.FeatureId.ToString());
        var printed = await Sheet($"{Sri}/1.875/2.250/1/SLD", "latts=&patts=&features=curb");
        Assert.Equal(curbs, Values(printed, "data-id"));
        // Mileposts are drawn only when milepostvalues is in the features list. An empty list
        // draws no feature at all.
        Assert.DoesNotContain("sld-mp-label", printed);
        Assert.Contains("sld-mp-label", await Sheet($"{Sri}/1.875/2.250/1/SLD", "latts=&patts=&features=curb%2Cmilepostvalues"));
        Assert.Empty(Values(await Sheet($"{Sri}/1.875/2.250/1/SLD", "latts=&patts=&features="), "data-id"));
    }

    [Fact]
    public async Task Printing_keeps_the_file_under_its_key()
    {
        // Create returns a filename plus a key, and the Get calls below must send both.
        var sheet = (await Get<DownloadableFileDescriptorDto>($"api/Sheet/Download/Create/{Sri}/0/0.375/1/SLD/L?latts=1&patts=&features=curb"))!;
        var inline = await _http.GetAsync($"api/Sheet/Download/Get/{sheet.Filename}?key={sheet.Key}&attachment=False");
        Assert.Equal("inline", inline.Content.Headers.ContentDisposition!.DispositionType);
        Assert.Contains("data-feature-id=\"curb\"", await inline.Content.ReadAsStringAsync());
        var attached = await _http.GetAsync($"api/Sheet/Download/Get/{sheet.Filename}?key={sheet.Key}&attachment=True");
        Assert.Equal("attachment", attached.Content.Headers.ContentDisposition!.DispositionType);
        // The right filename with an unknown key gives 404, so a file is only served under the key
        // it was created with.
        Assert.Equal(HttpStatusCode.NotFound, (await _http.GetAsync($"api/Sheet/Download/Get/{sheet.Filename}?key=unknown&attachment=True")).StatusCode);

        var layout = new FeatureLayoutDto { Title = "Curb 1001", ParentTableHtml = "<table id='parent'></table>", ChildTablesHtml = "<table id='child'></table>" };
        var feature = (await (await _http.PostAsJsonAsync("api/Image/Feature/Download/Create/2023/00000901__/i-901/n/front/00000901_00050.jpg/interstate/1", layout))
            .Content.ReadFromJsonAsync<DownloadableFileDescriptorDto>())!;
        var html = await _http.GetStringAsync($"api/Image/Feature/Download/Get/{feature.Filename}?key={feature.Key}&attachment=False");
        Assert.Contains("Curb 1001", html);
        Assert.Contains("<table id='child'></table>", html);
        // The sheet's key does not open the feature image file, so keys are not shared between
        // downloads.
        Assert.Equal(HttpStatusCode.NotFound, (await _http.GetAsync($"api/Image/Feature/Download/Get/{feature.Filename}?key={sheet.Key}&attachment=False")).StatusCode);
    }

    [Fact]
    public async Task Reports_total_the_route_mileage_statewide_and_per_county()
    {
        var pdf = await _http.GetAsync("api/Report/StatewideMileage?format=Pdf");
        Assert.Equal("application/pdf", pdf.Content.Headers.ContentType!.MediaType);
        Assert.StartsWith("%PDF-", await pdf.Content.ReadAsStringAsync());
        // Reads the last field of the last CRLF-separated line as the total. InvariantCulture
        // makes the decimal point parse the same on every machine.
        decimal Total(string csv) => decimal.Parse(csv.Split("\r\n")[^1].Split(',')[^1], System.Globalization.CultureInfo.InvariantCulture);
        Assert.Equal(14.7m, Total(await _http.GetStringAsync("api/Report/StatewideMileage?format=Excel")));
        // Birch: I-901 3.0-4.2, Route 350 3.0-5.0, Route 351 0-2.1, CR 512 0-1.1.
        Assert.Equal(6.4m, Total(await _http.GetStringAsync("api/Report/CountyMileage/Birch?format=Excel")));
        Assert.Equal(HttpStatusCode.NotFound, (await _http.GetAsync("api/Report/CountyMileage/Nowhere?format=Pdf")).StatusCode);
    }
}
