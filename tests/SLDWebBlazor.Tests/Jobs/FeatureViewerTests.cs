/*
 * Tests the feature viewer both inside the Index page and on the standalone Feature page. Helper
 * recovers the FeatureViewer that the viewer registered with the page script through
 * setFeatureDetailDotnetHelper, so a test can call the same .NET methods the sheet's clicks reach:
 * SetSelectedFeatureDetail, GetGenericFeatureHtml and OpenSheet. That registration exists only
 * after the page has rendered, so Helper is called after Render. CurbRampFailures is the failure
 * predicate given to ClientContext for the curb ramp cases. Results are read from the markup, from
 * IApplicationState and from the recorded interop arguments.
 */
#nullable enable
using System.Text.Json;
using Bunit;
using Microsoft.JSInterop;
using SLDWebBlazor.Client.Dtos;
using SLDWebBlazor.Client.Pages;
using SLDWebBlazor.Client.Services;
using SLDWebBlazor.Client.Shared.FeatureViewer;
using SLDWebBlazor.Tests.Support;
using Xunit;
using static SLDWebBlazor.Tests.Support.ClientContext;

namespace SLDWebBlazor.Tests.Jobs;

/// <summary>
/// The feature viewer as the Index page renders it, opened by the sheet's clicks
/// through the helper FeatureViewer hands the page script, and the standalone feature page.
/// </summary>
[Collection(nameof(StubServer))]
public class FeatureViewerTests(StubServer server)
{
    /// <summary>
    /// Helper takes the newest registration, whose first argument is a DotNetObjectReference, and
    /// returns the viewer it wraps.
    /// </summary>
    internal static FeatureViewer Helper(ClientContext ctx) =>
        ((DotNetObjectReference<FeatureViewer>)ctx.Calls("SvgComponents.Features.setFeatureDetailDotnetHelper").Last()[0]!).Value;

    [Fact]
    public async Task Curb_viewer_shows_the_curb_and_its_photo_and_steps_along_the_route()
    {
        using var ctx = new ClientContext(server);
        var state = ctx.Get<IApplicationState>();
        // Opens I-901 at milepost 0 and scale 1, the sheet holding the first curbs.
        var page = ctx.RenderIndexAt("00000901__", 0, 1);
        // The capture is set up before any click so the message box call is recorded; routeStart()
        // later returns that call's arguments.
        var routeStart = ctx.NextCall<bool>("BootstrapComponents.Modal.showMessageBox");
        string Photo() => page.Find("#featureViewerImage").GetAttribute("src")!;
        // Cells are joined with "|" so label and value pairs can be checked as one string.
        string Summary() => string.Join("|", page.FindAll(".feature-summary td").Select(td => td.TextContent));

        // Id and type arrive as strings, as they would come from the page script.
        await page.InvokeAsync(() => Helper(ctx).SetSelectedFeatureDetail("1001", "v4MMS_da_curb_dv"));
        // The photo path holds the SRI, route name, direction, view, file and route type.
        page.WaitForAssertion(() => Assert.Equal("api/Image/Feature/2023/00000901__/i-901/n/front/00000901_00050.jpg/interstate/1", Photo()));
        Assert.Equal("Curb", page.Find(".featureCardTitle").TextContent);
        Assert.StartsWith("SRI|00000901__|Milepost Start|0.050|Milepost End|0.130|", Summary());
        Assert.EndsWith("|Location|Right|Type|Concrete|Date|June 2023", Summary());
        Assert.Contains("display:grid", page.Find("#featureViewerColumn").GetAttribute("style"));

        // At the route's start Prior says so and keeps the curb.
        Click(page, "button[title='Prior']");
        // Take(2) compares only the title and message and ignores any further arguments of the
        // box.
        Assert.Equal(new object?[] { "Start of Route", "There are no more Curb features on this route." }, routeStart().Take(2));
        Assert.Equal(1001, state.SelectedFeatureDetail.FeatureDetailId);

        // Next: the other curb at the same milepost, then the first of the next sheet, which opens.
        Click(page, "button[title='Next']");
        // The next curb shares the milepost, so Next reaches 1002 before it leaves the sheet.
        page.WaitForAssertion(() => Assert.Contains("|Location|Left|Type|Granite|", Summary()));
        Assert.Equal(1002, state.SelectedFeatureDetail.FeatureDetailId);
        Click(page, "button[title='Next']");
        // Curb 1003 lies past the current sheet, so Next opens the following scale-1 sheet from
        // 0.375 and shows the curb there.
        page.WaitForAssertion(() => Assert.EndsWith("/00000901_00450.jpg/interstate/1", Photo()));
        Assert.Equal((1003, "v4MMS_da_curb_dv"), (state.SelectedFeatureDetail.FeatureDetailId, state.SelectedFeatureDetail.Type));
        Assert.Equal(0.375m, state.SelectedSegment.MpStart);
        Assert.Equal(new object?[] { "00000901__", 0.375m, 1 }, ctx.Calls("SiteComponents.Utils.setDeepLink").Last());
        // The new sheet highlights 1003; the id is passed as a long.
        Assert.Equal(new object?[] { 1003L, "v4MMS_da_curb_dv", true, 0m, 0m, 5m }, ctx.Calls("SvgComponents.Features.hiliteFeature").Last());
    }

    [Fact]
    public async Task Guiderail_viewer_moves_the_sheet_highlight_with_Next()
    {
        using var ctx = new ClientContext(server);
        var state = ctx.Get<IApplicationState>();
        var page = ctx.RenderIndexAt("00000901__", 0, 1);

        await page.InvokeAsync(() => Helper(ctx).SetSelectedFeatureDetail("3001", "v4MMS_da_guiderail_dv"));
        page.WaitForAssertion(() => Assert.Equal("Guiderail", page.Find(".featureCardTitle").TextContent));
        Click(page, "button[title='Next']");
        // Next moves to the next guiderail, 3002, keeping the guiderail type.
        page.WaitForAssertion(() => Assert.Equal((3002, "v4MMS_da_guiderail_dv"), (state.SelectedFeatureDetail.FeatureDetailId, state.SelectedFeatureDetail.Type)));
    }

    // The intersection of ramp 7031, and the photos of intersection 2002 (cluster 702, ramps
    // 7021-7024), fail to load.
    private static bool CurbRampFailures(string path) => path.EndsWith("/7031") || path.EndsWith("/CurbRamp/00000901__/702");

    [Fact]
    public async Task Curb_ramp_viewer_lists_the_ramps_and_Next_to_photos_that_fail_shows_nothing()
    {
        // Ramp 7031's intersection and cluster 702's photos fail, as CurbRampFailures defines.
        using var ctx = new ClientContext(server, CurbRampFailures);
        var state = ctx.Get<IApplicationState>();
        var page = ctx.RenderIndexAt("00000901__", 0, 4);

        await page.InvokeAsync(() => Helper(ctx).SetSelectedFeatureDetail("7011", "da_curb_ramp"));
        // Intersection 7011's ramps fill the grid with three rows.
        page.WaitForAssertion(() => Assert.Equal(3, page.FindAll("table.feature-grid tbody tr").Count));
        Assert.Equal("Curb Ramp Intersection", page.Find(".featureCardTitle").TextContent);
        Assert.Contains("Elm Street", page.Find(".feature-summary").TextContent);

        // Next reaches intersection 2002: without its photos the viewer shows nothing and the
        // sheet keeps the highlight.
        Click(page, "button[title='Next']");
        // Once intersection 2002's photos fail, the viewer renders no card at all, not a partly
        // filled one.
        page.WaitForAssertion(() => Assert.Empty(page.FindAll(".featureCardTitle")));
        Assert.Null(state.SelectedFeatureImage);
        // The selection stays on 7011, the last feature that loaded.
        Assert.Equal(7011, state.SelectedFeatureDetail.FeatureDetailId);
    }

    [Theory]
    [InlineData(7031L)]
    [InlineData(7021L)]
    public void Curb_ramp_page_shows_nothing_when_the_intersection_or_its_photos_fail_to_load(long id)
    {
        using var ctx = new ClientContext(server, CurbRampFailures);
        // Id 7031 fails at the intersection request and 7021 at its cluster's photo request;
        // neither case may show a card.
        var page = ctx.Render<Feature>(p => p.Add(x => x.FeatureType, "curbramp").Add(x => x.Sri, "00000901__").Add(x => x.Id, id));

        // The viewer renders once before the load and once after it.
        var viewer = page.FindComponent<CurbRampViewer>();
        // Waiting for the second render makes sure the load has finished, so the empty check below
        // is not passed by the first render alone.
        viewer.WaitForAssertion(() => Assert.Equal(2, viewer.RenderCount));
        Assert.Empty(page.FindAll(".featureCardTitle"));
    }

    [Fact]
    public void Feature_page_shows_the_noise_barrier_and_Prior_at_the_route_start_says_so()
    {
        using var ctx = new ClientContext(server);
        var routeStart = ctx.NextCall<bool>("BootstrapComponents.Modal.showMessageBox");
        // The standalone page gets type, route and id from its parameters rather than from a
        // sheet.
        var page = ctx.Render<Feature>(p => p.Add(x => x.FeatureType, "noisewall").Add(x => x.Sri, "00000350__").Add(x => x.Id, 9004L));

        // The photo path shows it was taken on Route 350, which has the state route type.
        page.WaitForAssertion(() => Assert.EndsWith("/00000350_00500.jpg/state/1", page.Find("#featureViewerImage").GetAttribute("src")));
        Assert.Equal("Noise Barrier", page.Find(".featureCardTitle").TextContent);
        // The page loads no segment list: the first noise barrier of the route is its start.
        Click(page, "button[title='Prior']");
        Assert.Equal(new object?[] { "Start of Route", "There are no more Noise Barrier features on this route." }, routeStart().Take(2));
    }

    [Fact]
    public async Task Sign_viewer_shows_the_mount_and_a_row_per_sign()
    {
        using var ctx = new ClientContext(server);
        var page = ctx.RenderIndexAt("00000901__", 0, 4);
        // Each row becomes its cells joined by spaces, with " *" on the active row.
        string[] Rows() => page.FindAll("table.feature-grid tr")
            .Select(tr => string.Join(" ", tr.QuerySelectorAll("td").Select(td => td.TextContent)) + (tr.ClassList.Contains("active") ? " *" : "")).ToArray();

        await page.InvokeAsync(() => Helper(ctx).SetSelectedFeatureDetail("11002", "v4MMS_da_sign"));
        // Mount 11002 carries two signs, and the first is selected.
        page.WaitForAssertion(() => Assert.Equal(new[] { "W1-2 CURVE AHEAD *", "E1-5 EXIT 2 MAIN ST" }, Rows()));
        Assert.Equal("Sign", page.Find(".featureCardTitle").TextContent);
        Assert.EndsWith("/00000901_00650.jpg/interstate/1", page.Find("#featureViewerImage").GetAttribute("src"));
        var summary = page.Find(".feature-summary").TextContent;
        Assert.Contains("Double Post", summary);
        Assert.Contains("Warning", summary);

        // A row's title is the sign's id; clicking the row selects that sign.
        Click(page, "table.feature-grid tr[title='110021']");
        page.WaitForAssertion(() => Assert.Equal(new[] { "W1-2 CURVE AHEAD", "E1-5 EXIT 2 MAIN ST *" }, Rows()));
        // The summary now describes the second sign, a guide sign.
        Assert.Contains("Guide", page.Find(".feature-summary").TextContent);
    }

    [Fact]
    public async Task Sheet_clicks_show_a_generic_feature_and_follow_a_route_link()
    {
        using var ctx = new ClientContext(server);
        var state = ctx.Get<IApplicationState>();
        // Opens I-901 at milepost 2 and scale 1, the sheet from 1.875 to 2.25.
        var page = ctx.RenderIndexAt("00000901__", 2, 1);
        var helper = Helper(ctx);

        // GetGenericFeatureHtml returns JSON text, which is read back into a FeatureHtmlDto with a
        // title and an HTML table.
        var popover = JsonSerializer.Deserialize<FeatureHtmlDto>((await page.InvokeAsync(() => helper.GetGenericFeatureHtml("101", "Bridge")))!)!;
        Assert.Equal("Bridge", popover.Title);
        Assert.StartsWith("<table><tbody><tr><td style='padding-right:15px;'>Sri</td><td>00000901__</td></tr>", popover.Table);
        Assert.Contains("Mp Start</td><td>1.100</td></tr><tr><td style='padding-right:15px;'>Mp End</td><td>1.160</td>", popover.Table);
        Assert.Contains("Location</td><td>Over Stony Brook</td>", popover.Table);
        // Type stays although its name is part of the excluded FeatureType.
        Assert.Contains("<td style='padding-right:15px;'>Type</td><td>Steel girder</td>", popover.Table);
        // An unknown id returns null rather than an empty JSON object.
        Assert.Null(await page.InvokeAsync(() => helper.GetGenericFeatureHtml("999", "Bridge")));

        // The link to Route 350 at its milepost 2.606 opens that route's sheet at the same scale.
        await page.InvokeAsync(() => helper.OpenSheet("00000350__", 2.606m));
        // At scale 1, milepost 2.606 falls in the sheet from 2.25 to 2.625, and the scale carries
        // over from the current sheet.
        page.WaitForAssertion(() => Assert.Equal(("00000350__", 2.25m, 1), (state.SelectedSegment?.Sri, state.SelectedSegment?.MpStart, state.SelectedSegment?.Scale)));
        Assert.Equal(new object?[] { "00000350__", 2.25m, 1 }, ctx.Calls("SiteComponents.Utils.setDeepLink").Last());
    }
}
