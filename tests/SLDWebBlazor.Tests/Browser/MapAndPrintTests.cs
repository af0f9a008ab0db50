using Xunit;

namespace SLDWebBlazor.Tests.Browser;

/// <summary>In the browser: the map's road, a geolocated marker, the printable sheet.</summary>
[Collection(nameof(BrowserFixture))]
public class MapAndPrintTests(BrowserFixture browser)
{
    [Fact]
    public void Map_shows_the_road_and_geolocating_by_coordinates_shows_a_marker()
    {
        browser.Open("00000350__/0/4");
        browser.Shown("#mapContainer .leaflet-overlay-pane path");
        browser.Click("button[title='Geo Locate by Lat/Long or Address']");
        browser.Type("#geoLocateLatTarget", "40.0860");
        browser.Type("#geoLocateLonTarget", "-74.3703");
        browser.Click("button[title='Geo Locate']");

        // The coordinates lie on I-901 (mp 2.460): its sheet opens with the marker.
        browser.UrlEndsWith("/SheetViewer/00000901__/0/4");
        browser.Shown("#mapContainer path.sld-latlon-marker");
    }

    [Fact]
    public void Print_shows_the_printable_sheet_in_the_print_dialog()
    {
        browser.Open("00000901__/0/4");
        browser.Shown("#sheetViewSvgContainer > svg.sld-sheet g[data-feature-id='bridges']");
        browser.Click("button[title='Print SLD Sheet']");
        browser.Shown("#modalSheetViewerToolbarPrint");
        browser.Until(d => (bool)browser.Driver.ExecuteScript(
            "const doc = document.getElementById('modalSheetViewerToolbarPrintFrame').contentDocument;" +
            "return !!doc && !!doc.querySelector('svg g.sld-feature[data-feature-id=\"bridges\"]');"), "the sheet in the print frame");

        // Download fetches the file; the page stays on the sheet's deep link.
        browser.Click("#modalSheetViewerToolbarPrintDownload");
        Assert.EndsWith("/SheetViewer/00000901__/0/4", browser.Driver.Url);
    }
}
