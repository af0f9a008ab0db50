/*
 * Opens sheets in the shared browser and checks how the feature selector, clicks on sheet groups,
 * the viewer's resize handle and its Next button change the page. Features are found by their
 * data-type and data-id attributes, and hidden or highlighted ones by their classes.
 */
using OpenQA.Selenium.Interactions;
using Xunit;

namespace SLDWebBlazor.Tests.Browser;

/// <summary>In the browser: what the Features selector and clicks do to the shown sheet.</summary>
[Collection(nameof(BrowserFixture))]
public class SheetTests(BrowserFixture browser)
{
    private const string Sheet = "#sheetViewSvgContainer > svg.sld-sheet";

    [Fact]
    public void Features_selector_hides_a_feature_and_the_milepost_values()
    {
        browser.Open("00000901__/0/4");
        browser.Shown(Sheet + " g[data-feature-id='bridges']");
        browser.Click("button[title='Select Road Features']");
        // Bridges start active, so this click on the active Bridges button toggles them off.
        browser.Click("#featureOptionSelector button.feature-button.active", "Bridges");
        browser.Hidden(Sheet + " g[data-feature-id='bridges']");

        browser.Shown(Sheet + " .sld-mp-label");
        // MP Values is a span rather than a feature button, and it hides the milepost labels.
        browser.Click("#featureOptionSelector span", "MP Values");
        browser.Hidden(Sheet + " .sld-mp-label");
    }

    [Fact]
    public void Clicking_a_curb_opens_its_viewer_and_Next_moves_the_highlight()
    {
        // Selector for the curb groups. Adding data-id narrows it to one curb.
        const string curb = Sheet + " g[data-type='v4MMS_da_curb_dv']";
        browser.Open("00000901__/0/1");
        // Imaged features are hidden on a first visit.
        browser.Click("button[title='Select Road Features']");
        // This selector has no .active because curbs start hidden; the click turns them on.
        browser.Click("#featureOptionSelector button.feature-button", "Curb");
        browser.Click(curb + "[data-id='1001'] rect");

        browser.Shown("#featureViewerColumn .featureCardTitle", "Curb");
        browser.Shown(curb + "[data-id='1001'] .sld-hilite");
        browser.Shown("#mapContainer path.sld-map-hilite");

        // Dragging the handle left widens the viewer by about the distance dragged.
        var viewer = browser.Shown("#featureViewerColumn");
        var width = viewer.Size.Width;
        new Actions(browser.Driver).MoveToElement(browser.Shown("#divFeatureViewerGridResizeHorz")).ClickAndHold()
            .MoveByOffset(-50, 0).MoveByOffset(-50, 0).MoveByOffset(-50, 0).Release().Perform();
        browser.Until(d => viewer.Size.Width >= width + 140, "the viewer widened by the drag");

        browser.Click("#featureViewerColumn button[title='Next']");
        // :has picks the curb group that now holds the highlight. Until retries until its data-id
        // is no longer 1001.
        browser.Until(d => browser.Shown(curb + ":has(.sld-hilite)").GetAttribute("data-id") != "1001", "the next curb highlighted");
    }

    [Fact]
    public void Clicking_a_bridge_shows_its_popover_and_a_route_link_opens_the_other_route()
    {
        browser.Open("00000901__/0/4");
        browser.Click(Sheet + " g[data-type='Bridge'][data-id='101'] rect");
        browser.Shown(".popover .popover-header", "Bridge");
        Assert.Contains("Over Stony Brook", browser.Shown(".popover .popover-body").Text);

        // A route link is a group carrying the other route's SRI, and clicking its circle switches
        // the sheet to that route.
        browser.Click(Sheet + " g.sld-route-link[data-sri='00000350__'] circle");
        browser.Shown(Sheet + " text", "Route 350 (00000350__) MP 0.000 - 3.000, Scale4");
        // The other route opens at MP 0 with the same Scale4 as the sheet the link was clicked on.
        browser.UrlEndsWith("/SheetViewer/00000350__/0/4");
    }
}
