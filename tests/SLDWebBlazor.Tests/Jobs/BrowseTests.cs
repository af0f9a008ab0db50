/*
 * Drives the Index page in a bUnit context built on the shared StubServer fixture, acting as a
 * user would by clicking and changing elements, then checking the rendered markup, the
 * IApplicationState and IUserConfig services, and the JS interop calls the page made. Each test
 * creates its own ClientContext under using, so nothing it selects or saves reaches the next test.
 * Segments reads the segment picker as one comparable array. SaveSettings seeds what local storage
 * returns, so it has to run before Render for the page to restore from it. Checks on anything
 * loaded after an awaited request go through WaitForAssertion, because the page fills in after it
 * first renders.
 */
#nullable enable
using System.Text.Json;
using Bunit;
using SLDWebBlazor.Client.Dtos;
using Index = SLDWebBlazor.Client.Pages.Index;
using SLDWebBlazor.Client.Services;
using SLDWebBlazor.Client.Utils;
using SLDWebBlazor.Shared.Dtos;
using SLDWebBlazor.Shared.Utils;
using SLDWebBlazor.Tests.Support;
using Xunit;
using static SLDWebBlazor.Tests.Support.ClientContext;

namespace SLDWebBlazor.Tests.Jobs;

/// <summary>
/// Browsing to a sheet in the sheet selector, the route filter, and the deep link
/// and saved place, through the Index page as the router renders it.
/// </summary>
[Collection(nameof(StubServer))]
public class BrowseTests(StubServer server)
{
    /// <summary>
    /// Each picker button becomes its label, with " *" added to the active one, so a whole picker
    /// compares as one array; two segments with the first selected read { "0.000 - 3.000 *", "3.000
    /// - 4.200" }.
    /// </summary>
    private static string[] Segments<T>(IRenderedComponent<T> cut) where T : Microsoft.AspNetCore.Components.IComponent =>
        cut.FindAll("#segmentPicker button").Select(b => b.TextContent + (b.ClassList.Contains("active") ? " *" : "")).ToArray();

    [Fact]
    public void Browsing_category_route_and_segment_shows_the_sheet_and_sets_the_deep_link()
    {
        using var ctx = new ClientContext(server);
        var state = ctx.Get<IApplicationState>();
        var page = ctx.Render<Index>();
        // Nothing is selected yet, so the splash screen shows; once a sheet opens it has to be
        // gone.
        Assert.NotNull(page.Find("#splashscreen"));

        Click(page, "button.list-group-item", "Interstate");
        // A route button's text is its SRI followed directly by its name, with no separator.
        Click(page, "button.list-group-item", "00000901__I-901");
        // Choosing a route selects its first segment by itself, without a click in the picker.
        page.WaitForAssertion(() => Assert.Equal(new[] { "0.000 - 3.000 *", "3.000 - 4.200" }, Segments(page)));
        page.WaitForAssertion(() => Assert.Equal(2, page.FindAll("a[title^='Open the Video Log']").Count));

        Assert.Empty(page.FindAll("#splashscreen"));
        // The first segment of I-901 at the default scale 4 runs from milepost 0 to 3.
        Assert.Equal(("00000901__", 0m, 3m, 4), (state.SelectedSegment.Sri, state.SelectedSegment.MpStart, state.SelectedSegment.MpEnd, state.SelectedSegment.Scale));
        Assert.Equal("00000901__", state.SelectedVideoLogRoute.Sri);
        // The selected segment is the very object the user settings hold, so whatever the settings
        // save is the current place.
        Assert.Same(state.SelectedSegment, ctx.Get<IUserConfig>().Settings.Segment);
        // setDeepLink gets SRI, start milepost and scale; Last takes the newest call, since
        // earlier selections may also have set a link.
        Assert.Equal(new object?[] { "00000901__", 0m, 4 }, ctx.Calls("SiteComponents.Utils.setDeepLink").Last());
        // The sheet object's data URL begins with the route and the segment's start milepost.
        Assert.StartsWith("api/Sheet/00000901__/0", page.Find("#sheetViewSvgContainerBuffer").GetAttribute("data"));

        // The sheet's next button steps to the following segment; there the next button is disabled.
        Click(page, "button[title='Move to Next sheet']");
        page.WaitForAssertion(() => Assert.Equal(new[] { "0.000 - 3.000", "3.000 - 4.200 *" }, Segments(page)));
        Assert.Equal(new object?[] { "00000901__", 3m, 4 }, ctx.Calls("SiteComponents.Utils.setDeepLink").Last());
        // On the last segment only Next is disabled; Prior stays enabled.
        Assert.True(page.Find("button[title='Move to Next sheet']").HasAttribute("disabled"));
        Assert.False(page.Find("button[title='Move to Prior sheet']").HasAttribute("disabled"));
    }

    [Fact]
    public async Task Route_filter_narrows_the_categories_routes_and_segments()
    {
        using var ctx = new ClientContext(server);
        var page = ctx.Render<Index>();
        // Options reads the option texts of the i-th select. Change goes through InvokeAsync so
        // the handler runs on the renderer's dispatcher and can be awaited.
        string[] Options(int i) => page.FindAll("select")[i].QuerySelectorAll("option").Select(o => o.TextContent).ToArray();
        Task Change(int i, string value) => page.InvokeAsync(() => page.FindAll("select")[i].Change(value));

        // The Filter toolbar entry is a div found by its text; clicking it again turns the filter
        // off.
        Click(page, ".toolbar-container > div", "Filter");
        // Selects: county, municipality, then the filtered categories and routes.
        page.WaitForAssertion(() => Assert.Equal(3, page.FindAll("select").Count));
        // Choosing county 11 lists its municipalities in the second select and narrows the
        // categories in the third.
        await Change(0, "11");
        page.WaitForAssertion(() => Assert.Equal(new[] { "", "Fernwood Township", "Stonebridge Borough" }, Options(1)));
        page.WaitForAssertion(() => Assert.Equal(new[] { "", "Interstate", "State Highway", "County Road" }, Options(2)));
        // Municipality 1102 has no county roads, so County Road drops out of the categories.
        await Change(1, "1102");
        page.WaitForAssertion(() => Assert.Equal(new[] { "", "Interstate", "State Highway" }, Options(2)));
        // Once category 2 is chosen a fourth select appears, listing its routes in the filtered
        // area.
        await Change(2, "2");
        page.WaitForAssertion(() => Assert.Equal(new[] { "", "00000350__ - Route 350" }, Options(3)));
        await Change(3, "00000350__");
        // Picking the route from the select opens it at its only segment at this scale.
        page.WaitForAssertion(() => Assert.Equal(new[] { "0.000 - 3.000 *" }, Segments(page)));

        // Switched off, the full category list comes back.
        Click(page, ".toolbar-container > div", "Filter");
        // With the filter off the category buttons list every category again, in their full order.
        page.WaitForAssertion(() => Assert.Equal(new[] { "Interstate", "State Highway", "County Road" },
            page.FindAll("button.list-group-item").Select(b => b.TextContent)));
    }

    [Fact]
    public async Task Route_link_outside_the_filter_turns_it_off_and_opens_the_route()
    {
        using var ctx = new ClientContext(server);
        var state = ctx.Get<IApplicationState>();
        var page = ctx.Render<Index>();
        string[] Options(int i) => page.FindAll("select")[i].QuerySelectorAll("option").Select(o => o.TextContent).ToArray();
        Click(page, ".toolbar-container > div", "Filter");
        page.WaitForAssertion(() => Assert.Equal(3, page.FindAll("select").Count));
        // The text filter narrows the category select to Interstate alone.
        await page.InvokeAsync(() => page.Find("input.filter-control").Change("Interstate"));
        page.WaitForAssertion(() => Assert.Equal(new[] { "", "Interstate" }, Options(2)));
        await page.InvokeAsync(() => page.FindAll("select")[2].Change("1"));
        // A chosen category adds the route select as the fourth select.
        page.WaitForAssertion(() => Assert.Equal(4, page.FindAll("select").Count));
        await page.InvokeAsync(() => page.FindAll("select")[3].Change("00000901__"));
        page.WaitForAssertion(() => Assert.Equal("00000901__", state.SelectedSegment?.Sri));

        // I-901's link to Route 350, a state highway, which the filter leaves out.
        await page.InvokeAsync(() => FeatureViewerTests.Helper(ctx).OpenSheet("00000350__", 2.606m));
        // Milepost 2.606 lies inside Route 350's first scale-4 sheet, which runs from 0 to 3.
        page.WaitForAssertion(() => Assert.Equal(("00000350__", 0m, 3m), (state.SelectedSegment?.Sri, state.SelectedSegment?.MpStart, state.SelectedSegment?.MpEnd)));
        // The filter excludes Route 350, so opening it switches the filter off instead of leaving
        // the selection outside it.
        Assert.False(state.Filter.IsFiltering);
        // The category follows the opened route: 2 is Route 350's category.
        Assert.Equal(2, state.SelectedCategory.CategoryId);
    }

    [Fact]
    public async Task Deep_link_to_a_route_whose_segments_fail_lists_none_and_the_next_route_opens_at_its_start()
    {
        // The predicate picks the request paths that fail, here every segment request for I-901.
        using var ctx = new ClientContext(server, path => path.Contains("/Route/Segment/00000901__/"));
        var state = ctx.Get<IApplicationState>();
        // Navigation is set first so the URI matches the parameters the page receives.
        ctx.Navigation.NavigateTo("00000901__/3.5/4");
        var page = ctx.Render<Index>(p => p.Add(x => x.Sri, "00000901__").Add(x => x.MPStart, 3.5m).Add(x => x.Scale, 4));
        page.WaitForAssertion(() => Assert.Equal("00000901__", state.SelectedRoad?.Sri));
        // The road is selected, but with its segment request failing the picker is empty and no
        // segment is selected.
        Assert.Empty(Segments(page));
        Assert.Null(state.SelectedSegment);

        // The link's milepost went with the failed route: Route 350 opens at its first segment.
        await page.InvokeAsync(() => page.Find("select").Change("2"));
        // The new route opens at its first segment rather than at milepost 3.5, so the link's
        // milepost does not carry over.
        Click(page, "button.list-group-item", "00000350__Route 350");
        page.WaitForAssertion(() => Assert.Equal(new[] { "0.000 - 3.000 *", "3.000 - 5.000" }, Segments(page)));
    }

    /// <summary>
    /// Milepost 2.5 at scale 1 falls in the sheet from 2.25 to 2.625. Milepost 9 at scale 7 becomes
    /// scale 4 and, being past the route's end at 4.2, takes the last sheet, 3.0 to 4.2.
    /// </summary>
    [Theory]
    [InlineData(2.5, 1, 2.25, 2.625)]
    [InlineData(9, 7, 3.0, 4.2)] // an unknown scale falls back to Scale4; past the end, the last sheet
    public void Deep_link_selects_the_nearest_segment_at_its_scale(decimal mp, int scale, decimal start, decimal end)
    {
        using var ctx = new ClientContext(server);
        var page = ctx.RenderIndexAt("00000901__", mp, scale);
        var segment = ctx.Get<IApplicationState>().SelectedSegment;
        // Scale 7 is expected to appear as 4; every other scale in the data shows as given.
        var scaleShown = scale == 7 ? 4 : scale;
        Assert.Equal((start, end, scaleShown), (segment.MpStart, segment.MpEnd, segment.Scale));
        page.WaitForAssertion(() => Assert.Contains($"{start:n3} - {end:n3} *", Segments(page)));
        // The deep link is rewritten with the sheet's start and the scale shown, not with the
        // milepost and scale requested.
        Assert.Equal(new object?[] { "00000901__", start, scaleShown }, ctx.Calls("SiteComponents.Utils.setDeepLink").Last());
    }

    [Fact]
    public void Unknown_deep_link_alerts_forgets_the_saved_place_and_goes_home()
    {
        using var ctx = new ClientContext(server);
        // A saved place exists beforehand, so the test can show that the failed link clears it.
        SaveSettings(ctx, new SettingsDto { Segment = new SLDSegmentDto { CategoryId = 3, Sri = "11000512__", MpEnd = 0.375m, Scale = 1 } });
        ctx.Navigation.NavigateTo("UNKNOWN/1/1");
        var page = ctx.Render<Index>(p => p.Add(x => x.Sri, "UNKNOWN").Add(x => x.MPStart, 1m).Add(x => x.Scale, 1));

        // Going home lands on the app's base path with no route segments.
        page.WaitForAssertion(() => Assert.Equal("http://localhost/SheetViewer/", ctx.Navigation.Uri));
        // Single asserts there was exactly one alert, and it names the SRI and the milepost.
        Assert.Equal(new object?[] { "SRI UNKNOWN, Milepost 1 was not found in the SLD database." }, ctx.Calls("NativeMethods.alert").Single());
        Assert.Null(ctx.Get<IUserConfig>().Settings.Segment);
        Assert.Null(ctx.Get<IApplicationState>().SelectedSegment);
    }

    [Fact]
    public void Saved_settings_restore_the_legend_basemap_hidden_features_and_place()
    {
        using var ctx = new ClientContext(server);
        // Every restorable part is set to something other than the default, so a restore that
        // fails shows up.
        var saved = new SettingsDto
        {
            LegendType = SheetLegendType.MMS, Basemap = MapUtils.Basemaps.Single(b => b.Value == "dark-gray"),
            Segment = new SLDSegmentDto { CategoryId = 3, Sri = "11000512__", MpStart = 0.375m, MpEnd = 0.75m, Scale = 1, SheetLayoutType = "L" },
        };
        // Hidden features are saved by id; the page shows the matching button, Bridges, as
        // inactive.
        saved.HiddenFeatures.Add("bridges");
        SaveSettings(ctx, saved);
        var page = ctx.Render<Index>();

        page.WaitForAssertion(() => Assert.Contains("0.375 - 0.750 *", Segments(page)));
        var state = ctx.Get<IApplicationState>();
        // The restored segment is compared with == against the saved one, not checked for being
        // the same object.
        Assert.True(state.SelectedSegment == saved.Segment);
        Assert.Equal((SheetLegendType.MMS, "dark-gray"), (state.SelectedLegendType, state.SelectedBasemap.Value));
        // The MMS legend shows as the active Maintenance Legend button.
        Assert.Contains("active", page.Find("button[title='Maintenance Legend']").ClassName);
        Assert.Equal("dark-gray", page.Find("select.esri-widget").GetAttribute("value"));
        page.WaitForAssertion(() => Assert.Equal(new[] { "Bridges" }, page.FindAll("button.feature-button:not(.active)").Select(b => b.TextContent)));
        // The MP Values switch is not saved: it is on again on each visit.
        Assert.True(state.MilepostValuesVisible);
    }

    [Fact]
    public void Saved_settings_of_another_schema_are_discarded()
    {
        using var ctx = new ClientContext(server);
        // A schema version one above the current one marks the stored settings as unusable.
        SaveSettings(ctx, new SettingsDto { SchemaVersion = SettingsDto.CurrentSchemaVersion + 1, LegendType = SheetLegendType.MMS,
            Segment = new SLDSegmentDto { CategoryId = 3, Sri = "11000512__", MpEnd = 0.375m, Scale = 1 } });
        var page = ctx.Render<Index>();

        // Nothing is restored, so the page starts at the splash screen as on a first visit.
        Assert.NotNull(page.Find("#splashscreen"));
        // The stored settings are cleared exactly once, and the legend falls back to SLD.
        Assert.Single(ctx.JSInterop.Invocations["NativeMethods.clearLocalStorage"]);
        Assert.Equal(SheetLegendType.SLD, ctx.Get<IApplicationState>().SelectedLegendType);
    }

    /// <summary>What local storage hands back on the next start, written as UserConfig saves it.</summary>
    internal static void SaveSettings(ClientContext ctx, SettingsDto settings) =>
        ctx.JSInterop.Setup<string>("NativeMethods.getLocalStorageItem", "SLDSettings").SetResult(JsonSerializer.Serialize(settings));
}
