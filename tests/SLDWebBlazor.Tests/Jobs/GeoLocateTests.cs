/*
 * Covers the Geo Locate dialog in its Lat/Long and Address modes. Find runs the user's steps: it
 * opens the dialog, picks the mode, fills the two fields in a single dispatch and clicks Geo
 * Locate. The success cases render the whole Index page so that the found place opens its sheet
 * and gets a map marker. The failure cases render only GeoLocator and check the message box and
 * that no segment was selected.
 */
#nullable enable
using Bunit;
using SLDWebBlazor.Client.Dtos;
using SLDWebBlazor.Client.Services;
using SLDWebBlazor.Client.Shared.SheetViewer;
using SLDWebBlazor.Tests.Support;
using Xunit;
using static SLDWebBlazor.Tests.Support.ClientContext;

namespace SLDWebBlazor.Tests.Jobs;

/// <summary>
/// The Geo Locate search of the sheet toolbar, by coordinates and by address.
/// </summary>
[Collection(nameof(StubServer))]
public class GeoLocateTests(StubServer server)
{
    /// <summary>Opens the dialog in the mode, fills its two fields and clicks Find.</summary>
    private static async Task Find<T>(IRenderedComponent<T> cut, string mode, string first, string second) where T : Microsoft.AspNetCore.Components.IComponent
    {
        Click(cut, "button[title='Geo Locate by Lat/Long or Address']");
        Click(cut, "button.map-button", mode);
        // Each mode has its own pair of inputs: street and city, or latitude and longitude.
        var (a, b) = mode == "Address" ? ("#geoLocateStreet", "#geoLocateCity") : ("#geoLocateLatTarget", "#geoLocateLonTarget");
        // Both fields change in one dispatch, so the search sees both values.
        await cut.InvokeAsync(() => { cut.Find(a).Change(first); cut.Find(b).Change(second); });
        Click(cut, "button[title='Geo Locate']");
    }

    [Theory]
    [InlineData("Lat/Long", "40.0860", "-74.3703")]
    [InlineData("Address", "100 Example Street", "Stonebridge")]
    public async Task Geo_locate_opens_the_nearest_sheet_and_marks_the_place(string mode, string first, string second)
    {
        using var ctx = new ClientContext(server);
        var state = ctx.Get<IApplicationState>();
        // The page starts on Route 351 so that the move to I-901 can be seen.
        var page = ctx.RenderIndexAt("00000351__", 0, 4);

        await Find(page, mode, first, second);
        // Both searches resolve to I-901 and open its first sheet at the current scale 4.
        page.WaitForAssertion(() => Assert.Equal(("00000901__", 0m, 4), (state.SelectedSegment?.Sri, state.SelectedSegment?.MpStart, state.SelectedSegment?.Scale)));
        // Until the sheet and the map report loaded, no marker is drawn.
        Assert.Empty(ctx.JSInterop.Invocations["SvgComponents.Map.loadLatLongLayer"]);

        // The marker waits for the page script to report the new sheet and map loaded.
        await page.InvokeAsync(() => { state.RaiseSheetLoaded(); state.RaiseMapLoaded(); });
        // The marker is drawn once both events have fired, and its one argument describes the
        // place found.
        var marker = (GeoLocatorDescriptorDto)Assert.Single(ctx.JSInterop.Invocations["SvgComponents.Map.loadLatLongLayer"]).Arguments[0]!;
        Assert.Equal((40.0860m, "00000901__"), (marker.Lat, marker.SldSegment.Sri));
        // The marker carries an address in both modes, including a coordinate search.
        Assert.StartsWith("100 Example Street", marker.Address);

        // The dialog, opened again, offers to clear the marker.
        var removed = ctx.JSInterop.Invocations["SvgComponents.Map.removeLatLongLayer"].Count;
        // The count taken before is compared with the count after, so only the one removal made by
        // this click is counted.
        Click(page, "button[title='Geo Locate by Lat/Long or Address']");
        Click(page, "button[title='Hide the Geo Locate marker']");
        Assert.Equal(removed + 1, ctx.JSInterop.Invocations["SvgComponents.Map.removeLatLongLayer"].Count);
    }

    /// <summary>
    /// The cases are a latitude above the allowed maximum, a point with no segment nearby, an
    /// address that matches nothing and has no city, and an address that is found but lies far from
    /// any segment.
    /// </summary>
    [Theory]
    [InlineData("Lat/Long", "45", "-74", "Invalid coordinates", "The maximum valid latitude value for NJ is 41.3593<br/>")]
    [InlineData("Lat/Long", "40.3", "-74.2", "Not found", "No SLD segment was found within 5 Miles of 40.3 / -74.2.")]
    [InlineData("Address", "1 Nowhere Road", "", "Not found", "No address matching 1 Nowhere Road")]
    [InlineData("Address", "1200 Far Away Lane", "Lakeview", "Not found", "No SLD segment was found with 5 Miles of 1200 Far Away Lane")]
    public async Task Geo_locate_says_why_nothing_was_found(string mode, string first, string second, string title, string message)
    {
        using var ctx = new ClientContext(server);
        // The coordinate check uses the HTML message box, since its text holds markup; the other
        // cases use the plain one.
        var shown = ctx.NextCall<bool>(title == "Invalid coordinates" ? "BootstrapComponents.Modal.showMessageBoxHtml" : "BootstrapComponents.Modal.showMessageBox");
        var locator = ctx.Render<GeoLocator>();

        await Find(locator, mode, first, second);
        var box = shown();
        Assert.Equal(title, box[0]);
        // StartsWith is used because the message may go on past the part that is checked.
        Assert.StartsWith(message, (string)box[1]!);
        // A failed search leaves the selection empty.
        Assert.Null(ctx.Get<IApplicationState>().SelectedSegment);
    }
}
