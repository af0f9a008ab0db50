/*
 * Drives one real browser through BrowserFixture's Open, Click, Shown, Until and UrlEndsWith
 * helpers, finding elements by CSS selector and expected text. Each test starts from an address
 * relative to the viewer. The last test depends on state the app keeps between visits. It changes
 * the legend and the map position, then loads the bare base address and expects the same sheet and
 * settings to come back.
 */
using System.Text.RegularExpressions;
using Xunit;

namespace SLDWebBlazor.Tests.Browser;

/// <summary>In the browser: the start page, browsing to a sheet, settings kept over a reload.</summary>
[Collection(nameof(BrowserFixture))]
public class PageTests(BrowserFixture browser)
{
    /// <summary>
    /// Selector for the sheet's SVG inside its container. Tests append a descendant selector to it
    /// to check the sheet's title text and its legend.
    /// </summary>
    private const string Sheet = "#sheetViewSvgContainer > svg.sld-sheet";

    [Fact]
    public void Start_shows_the_header_footer_welcome_screen_and_categories()
    {
        browser.Open("");
        Assert.Contains("Web Straight Line Diagrams", browser.Shown("header").Text);
        // Only checks that a login link carrying a url= return parameter is shown.
        browser.Shown("header a[href*='/Secure/Dashboard/Login?url=']");
        browser.Click("header a.dropdown-toggle", "Reports");
        // The menu's text is compared as one newline-separated string, so the counties must appear
        // in this order with nothing between them. Until retries because the menu fills after it
        // opens.
        browser.Until(d => browser.Shown("header .dropdown-menu.show").Text.Contains("Statewide Mileage\nAlder County\nBirch County\nCedar County"), "counties in Reports");
        // Accepts any three-part version number, as long as it ends the footer text.
        browser.Until(d => Regex.IsMatch(browser.Shown("footer span").Text, @"\| Version \d+\.\d+\.\d+$"), "version in the footer");
        browser.Shown("#splashscreen h5", "To begin, please select a Category, Route, and Segment\nfrom the list on the left.");
        foreach (var category in new[] { "Interstate", "State Highway", "County Road" })
            browser.Shown("#segmentPickerContainer button", category);
    }

    [Fact]
    public void Browsing_to_a_segment_shows_its_sheet_and_sets_the_address()
    {
        browser.Open("");
        browser.Click("#segmentPickerContainer button", "Interstate");
        browser.Click("#segmentPickerContainer button", "00000901__\nI-901");
        // Picking a route selects its first segment, 0.000 - 3.000, before any segment is clicked.
        browser.Shown("#segmentPicker button.active", "0.000 - 3.000");
        browser.Click("#segmentPicker button", "3.000 - 4.200");
        browser.Shown("#segmentPicker button.active", "3.000 - 4.200");
        // The address carries the start milepost and the scale. MP 3.000 at Scale4 gives /3/4,
        // which matches the sheet title checked below.
        browser.UrlEndsWith("/SheetViewer/00000901__/3/4");
        browser.Shown(Sheet + " text", "I-901 (00000901__) MP 3.000 - 4.200, Scale4");
    }

    [Fact]
    public void Legend_map_position_and_the_saved_place_survive_a_reload()
    {
        browser.Open("00000350__/0/1");
        browser.Shown(Sheet + " text.sld-legend", "SLD");
        browser.Click("button[title='Maintenance Legend']");
        browser.Click("button[title='Move map to bottom']");
        browser.Shown(Sheet + " text.sld-legend", "MMS");
        browser.Shown("button[title='Move map to top']");

        // The bare address reopens the saved place.
        browser.Driver.Navigate().GoToUrl(browser.BaseUrl);
        // Route 350 at 0/1 was the last place opened, so the bare address shows that sheet at
        // Scale1 with the MMS legend still chosen.
        browser.Shown(Sheet + " text", "Route 350 (00000350__) MP 0.000 - 0.375, Scale1");
        browser.Shown(Sheet + " text.sld-legend", "MMS");
        browser.Shown("button.active[title='Maintenance Legend']");
        browser.Shown("button[title='Move map to top']");
        browser.UrlEndsWith("/SheetViewer/00000350__/0/1");
    }
}
