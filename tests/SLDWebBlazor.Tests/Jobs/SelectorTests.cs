/*
 * Tests the attribute and feature selectors that open from the sheet toolbar, with their Defaults
 * and Clear buttons, and follows each choice to the sheet URL, to the page script calls and to the
 * saved settings. LastSaved reads the JSON last written to local storage back into a SettingsDto,
 * so every check sees what the next visit would restore. Landscape and SavedLandscape build saved
 * landscape rows and read back the rows the user config keeps. The failure case makes the feature
 * and attribute option requests fail and checks that the sheet still loads with the saved rows.
 */
#nullable enable
using System.Text.Json;
using Bunit;
using SLDWebBlazor.Client.Dtos;
using SLDWebBlazor.Client.Services;
using SLDWebBlazor.Client.Shared.AttributeOptions;
using SLDWebBlazor.Client.Shared.FeatureOptions;
using SLDWebBlazor.Shared.Dtos;
using SLDWebBlazor.Tests.Support;
using Xunit;
using static SLDWebBlazor.Tests.Support.ClientContext;

namespace SLDWebBlazor.Tests.Jobs;

/// <summary>
/// The attribute and feature selectors of the Index page, opened from the sheet
/// toolbar, with their Defaults and Clear; the choices reach the sheet URL, the map and the saved
/// settings.
/// </summary>
[Collection(nameof(StubServer))]
public class SelectorTests(StubServer server)
{
    /// <summary>
    /// The value is the second argument of setLocalStorageItem, after the key.
    /// </summary>
    private static SettingsDto LastSaved(ClientContext ctx) =>
        JsonSerializer.Deserialize<SettingsDto>((string)ctx.Calls("NativeMethods.setLocalStorageItem").Last()[1]!)!;

    // I-901 has the landscape layout, Route 350 the portrait one; portrait ids read 1000 higher.
    [Theory]
    [InlineData("00000901__", "latts", 15, 5, 0)]
    [InlineData("00000350__", "patts", 20, 14, 1000)]
    public async Task Attribute_selector_fills_and_blanks_the_slots_and_the_sheet_carries_them(string sri, string query, int primary, int secondary, int offset)
    {
        // Each layout gets its own query name and slot counts: 15 primary and 5 secondary slots
        // for landscape, 20 and 14 for portrait.
        using var ctx = new ClientContext(server);
        var page = ctx.RenderIndexAt(sri, 0, 1);
        Click(page, "button[title='Select Road Attributes']");
        // Slots reads each dropdown's value in page order, and the secondary slots come first.
        string[] Slots() => page.FindAll("#attributeOptionSelector select").Select(s => s.GetAttribute("value")!).ToArray();
        // An "&" is appended so the last query parameter also ends with "&", which Query relies
        // on.
        string Sheet() => Uri.UnescapeDataString(page.Find("#sheetViewSvgContainerBuffer").GetAttribute("data")!) + "&";
        // For I-901's defaults the query is "latts=1,…,15,101,…,105&".
        string Query(IEnumerable<int> ids) => $"{query}={string.Join(',', ids)}&";
        // Saved holds the saved ids without the portrait offset.
        List<int> Saved() => (query == "latts" ? LastSaved(ctx).SelectedLandscapeAttributes : LastSaved(ctx).SelectedPortraitAttributes)
            .Select(a => a.DenormalizedAttributeId).ToList();
        // Primary defaults run 1 to primary and secondary ones 101 upward; for I-901 that is 1 to
        // 15, then 101 to 105.
        var defaults = Enumerable.Range(1, primary).Concat(Enumerable.Range(101, secondary)).ToList();
        // A cleared slot is 900 if it is primary and 901 if it is secondary.
        var blanks = Enumerable.Repeat(900, primary).Concat(Enumerable.Repeat(901, secondary)).ToList();

        // First use: the defaults fill every slot (the secondary dropdowns come first).
        page.WaitForAssertion(() => Assert.Equal(
            defaults.Skip(primary).Concat(defaults.Take(primary)).Select(id => (id + offset).ToString()), Slots()));
        // Even before any change, the sheet URL carries the defaults.
        Assert.Contains(Query(defaults), Sheet());

        var toolbar = page.FindComponent<AttributeOptionToolbar>();
        Click(toolbar, "button", "Clear");
        page.WaitForAssertion(() => Assert.Contains(Query(blanks), Sheet()));
        // After Clear only the blank values remain, secondary first; on the portrait layout they
        // read 1901 and 1900.
        Assert.Equal(new[] { $"{901 + offset}", $"{900 + offset}" }, Slots().Distinct());
        Assert.Equal(blanks, Saved());

        // A choice in the first primary slot.
        await page.InvokeAsync(() => page.FindAll("#attributeOptionSelector select")[secondary].Change($"{5 + offset}"));
        // Index secondary is the first primary slot. Its dropdown value carries the offset, but
        // the sheet and the saved list get 5, not 1005.
        page.WaitForAssertion(() => Assert.Contains(Query(blanks.Skip(1).Prepend(5)), Sheet()));
        Assert.Equal(blanks.Skip(1).Prepend(5), Saved());

        Click(toolbar, "button", "Defaults");
        page.WaitForAssertion(() => Assert.Contains(Query(defaults), Sheet()));
        // Defaults restores the full default list and saves it.
        Assert.Equal(defaults, Saved());
    }

    /// <summary>
    /// Ids above 100 stand for secondary rows and the others for primary ones, matching the
    /// defaults used here.
    /// </summary>
    private static AttributeOptionDto Landscape(int id) =>
        new() { AttributeId = id, SheetLayoutType = "L", CarriageWay = id > 100 ? "Secondary" : "Primary" };

    /// <summary>
    /// SavedLandscape reads the ids of the landscape attributes the user config currently holds.
    /// </summary>
    private static string SavedLandscape(ClientContext ctx) =>
        string.Join(',', ctx.Get<IUserConfig>().Settings.SelectedLandscapeAttributes.Select(a => a.AttributeId));

    [Fact]
    public void Saved_attributes_one_of_which_is_gone_keep_their_secondary_rows()
    {
        using var ctx = new ClientContext(server);
        var saved = new SettingsDto();
        // Primary attribute 99 is no longer offered, so 14 primary rows stay for 15 slots.
        foreach (var id in Enumerable.Range(1, 14).Append(99).Concat(Enumerable.Range(101, 5)))
            saved.SelectedLandscapeAttributes.Add(Landscape(id));
        // Settings are seeded before rendering so the page starts from the saved rows.
        BrowseTests.SaveSettings(ctx, saved);
        var page = ctx.RenderIndexAt("00000901__", 0, 1);

        // The layout still has its 20 slots although only 19 saved rows are offered.
        page.WaitForAssertion(() => Assert.Equal(20, page.FindAll("#attributeOptionSelector select").Count));
        // Only the attribute that is no longer offered is dropped; the secondary rows stay.
        Assert.Equal("1,2,3,4,5,6,7,8,9,10,11,12,13,14,101,102,103,104,105", SavedLandscape(ctx));
    }

    [Fact]
    public async Task Failed_option_requests_leave_both_selectors_empty_and_the_saved_attributes_whole()
    {
        // Both option requests fail: the feature list and the attribute list.
        using var ctx = new ClientContext(server, path => path.EndsWith("/api/Feature") || path.EndsWith("/api/Feature/Attribute"));
        var saved = new SettingsDto();
        foreach (var id in Enumerable.Range(1, 15).Concat(Enumerable.Range(101, 5)))
            saved.SelectedLandscapeAttributes.Add(Landscape(id));
        BrowseTests.SaveSettings(ctx, saved);
        var page = ctx.RenderIndexAt("00000901__", 0, 1);

        // The sheet loads with the saved rows.
        await page.InvokeAsync(() => page.Find("#sheetViewSvgContainerBuffer").TriggerEvent("onload", new Microsoft.AspNetCore.Components.Web.ProgressEventArgs()));
        // The sheet URL carries every saved row, since the failed options remove nothing from the
        // saved list.
        Assert.Contains("latts=1,2,3,4,5,6,7,8,9,10,11,12,13,14,15,101,102,103,104,105&",
            Uri.UnescapeDataString(page.Find("#sheetViewSvgContainerBuffer").GetAttribute("data")!) + "&");
        // The loaded sheet is moved out of its buffer even with both option lists missing.
        Assert.Contains(ctx.JSInterop.Invocations, i => i.Identifier == "SvgComponents.Utils.moveSVGFromBuffer");
        Assert.Empty(page.FindAll("#attributeOptionSelector"));
        Assert.Empty(page.FindAll("button.feature-button"));
        // The saved list remains unchanged rather than being cut back to match the empty options.
        Assert.Equal("1,2,3,4,5,6,7,8,9,10,11,12,13,14,15,101,102,103,104,105", SavedLandscape(ctx));
    }

    [Fact]
    public async Task Feature_selector_defaults_clear_and_show_on_map()
    {
        using var ctx = new ClientContext(server);
        var page = ctx.RenderIndexAt("00000901__", 0, 1);
        Click(page, "button[title='Select Road Features']");
        // Shown lists the names of the active feature buttons.
        string[] Shown() => page.FindAll("button.feature-button.active").Select(b => b.TextContent).ToArray();
        IEnumerable<string> All() => ctx.Get<IApplicationState>().Features.Select(f => f.FeatureId!);
        var defaults = new[] { "bridges", "intersections", "routeflags", "municipallines", "tms", "interchange" };
        var defaultNames = new[] { "Bridges", "Intersections", "Route Flags", "Municipal Lines", "Traffic Monitoring Stations", "Interchanges" };

        // First use: only the defaults show, the others are saved as hidden.
        page.WaitForAssertion(() => Assert.Equal(defaultNames, Shown()));
        // On first use everything outside the defaults is saved as hidden.
        Assert.Equal(All().Except(defaults), LastSaved(ctx).HiddenFeatures);

        var toolbar = page.FindComponent<FeatureOptionToolbar>();
        Click(toolbar, "button", "Clear");
        page.WaitForAssertion(() => Assert.Empty(Shown()));
        // Order() makes the comparison ignore the order in which features were hidden.
        Assert.Equal(All().Order(), LastSaved(ctx).HiddenFeatures.Order());
        // Clear hides each feature through the page script, for bridges among them.
        Assert.Contains(new object?[] { "bridges", false, false }, ctx.Calls("SvgComponents.Features.setFeatureVisibility"));

        Click(toolbar, "button", "Defaults");
        page.WaitForAssertion(() => Assert.Equal(defaultNames, Shown()));
        Assert.Equal(All().Except(defaults).Order(), LastSaved(ctx).HiddenFeatures.Order());
        Assert.Contains(new object?[] { "bridges", true, false }, ctx.Calls("SvgComponents.Features.setFeatureVisibility"));

        // Show on map plots the sheet's curbs and shows the hidden curb feature.
        var plotted = ctx.NextCall<bool>("SvgComponents.Map.loadFeatureLayer");
        // The Show on map button sits beside the Curb button, under the same parent element.
        await page.InvokeAsync(() => page.FindAll("button.feature-button").Single(b => b.TextContent == "Curb")
            .ParentElement!.QuerySelector("button[title='Show on map']")!.Click());
        var layer = plotted();
        Assert.Contains("Curb", Shown());
        // The layer holds the sheet's two curbs, 1001 and 1002.
        Assert.Equal(new[] { 1001, 1002 }, ((IEnumerable<FeatureDto>)layer[0]!).Select(f => f.FeatureId));
        // After the features come the feature type and the layer colour.
        Assert.Equal(new object?[] { "v4MMS_da_curb_dv", "#70A3CC" }, layer.Skip(1));
        // Showing curbs on the map also makes curb visible in the saved settings.
        Assert.DoesNotContain("curb", LastSaved(ctx).HiddenFeatures);

        // The MP Values switch hides the milepost labels on the sheet.
        Click(page, "#featureOptionSelector div[style*='cursor:pointer']", "MP Values");
        // MP Values turns the milepost labels off; its first argument is the new visibility.
        Assert.Equal(new object?[] { false, false, null }, ctx.Calls("SvgComponents.Features.setMilepostValuesVisibility").Last());
    }
}
