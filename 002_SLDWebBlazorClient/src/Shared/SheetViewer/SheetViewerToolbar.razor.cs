/*
 * Renders the sheet viewer's toolbar from a hand-built render tree, reading and writing the shared
 * AppState. The legend and scale buttons set values on AppState, the Attributes and Features
 * buttons flip visibility flags there, and the video log links are built from the selected segment
 * and the selected video log route. The print button turns the visible features and the user's
 * selected attributes into a sheet API URL and passes it to JavaScript along with page dimensions.
 * OnInitialized subscribes to AppState change events so the toolbar re-renders when other code
 * changes that state, and Dispose removes the same handlers.
 */
using System;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using SLDWebBlazor.Client.Services;
using SLDWebBlazor.Client.Utils;
using SLDWebBlazor.Shared.Dtos;
using SLDWebBlazor.Shared.Utils;
using System.Linq;

namespace SLDWebBlazor.Client.Shared.SheetViewer
{
    /// <summary>
    /// Implements IDisposable so Blazor calls Dispose when the component is removed, which detaches
    /// this instance from AppState's events.
    /// </summary>
    public class SheetViewerToolbar : ComponentBase, IDisposable
    {
        #region Properties

        /// <summary>
        /// AppState drives nearly every rendered value and event; ServerState and NavMgr are used
        /// only to build video log links, while Repo, UserConfig and Js are used when printing or
        /// when the legend changes.
        /// </summary>
        [Inject] IServerState ServerState { get; set; }
        [Inject] NavigationManager NavMgr { get; set; }
        [Inject] IUserConfig UserConfig { get; set; }
        [Inject] IJsMethods Js { get; set; }
        [Inject] IApplicationState AppState { get; set; }
        [Inject] IRepository Repo { get; set; }

        #endregion
        #region Rendering

        /// <summary>
        /// Sequence numbers are fixed constants that the renderer's diff uses to match frames
        /// between renders, so an edit here must keep them unique and in increasing order.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "id", "sheetViewToolbar");
            builder.AddAttribute(2, "class", "toolbar-container");
            builder.AddAttribute(3, "style", "display:flex; justify-content:space-between;");

            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "style", "flex:1 1 0;");

            // Legend
            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "class", "btn-group toolbar-item");
            builder.AddAttribute(8, "role", "group");
            builder.AddMarkupContent(9, "<div style=\"align-self:center;\">Legend&nbsp;</div>\r\n            ");
            builder.OpenElement(10, "button");
            builder.AddAttribute(11, "type", "button");
            // When the legend doesn't match, null is appended, which leaves the class as "btn
            // btn-sm toggle-button " with a trailing space and no active class.
            builder.AddAttribute(12, "class", "btn btn-sm toggle-button " + (AppState.SelectedLegendType == SheetLegendType.SLD ? "active" : null));
            // Both legend buttons call ToggleLegendType rather than setting their own value, so
            // clicking the button that is already active also switches to the other legend.
            builder.AddAttribute(13, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ToggleLegendType()));
            builder.AddAttribute(14, "title", "SLD Legend");
            builder.AddContent(15, "SLD");
            builder.CloseElement();
            builder.AddMarkupContent(16, "\r\n            ");
            builder.OpenElement(17, "button");
            builder.AddAttribute(18, "type", "button");
            builder.AddAttribute(19, "class", "btn btn-sm toggle-button " + (AppState.SelectedLegendType == SheetLegendType.MMS ? "active" : null));
            builder.AddAttribute(20, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ToggleLegendType()));
            builder.AddAttribute(21, "title", "Maintenance Legend");
            builder.AddContent(22, "TAMS");
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(23, "\r\n\r\n        ");

            // Scale
            builder.OpenElement(24, "div");
            builder.AddAttribute(25, "class", "btn-group toolbar-item");
            builder.AddAttribute(26, "role", "group");
            builder.AddMarkupContent(27, "<div style=\"align-self:center;\">Scale&nbsp;</div>\r\n            ");
            builder.OpenElement(28, "button");
            builder.AddAttribute(29, "type", "button");
            // Each scale button passes ChangeMilepostScale the same integer it compares here, so
            // the active highlight and the stored value go through the same ToSheetScale
            // conversion.
            builder.AddAttribute(30, "class", "btn btn-sm toggle-button " + (AppState.SelectedScale == 1.ToSheetScale() ? "active" : null));
            builder.AddAttribute(31, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ChangeMilepostScale(1)));
            builder.AddAttribute(32, "title", "0.375 miles per sheet");
            builder.AddContent(33, "0.375");
            builder.CloseElement();
            builder.AddMarkupContent(34, "\r\n            ");
            builder.OpenElement(35, "button");
            builder.AddAttribute(36, "type", "button");
            builder.AddAttribute(37, "class", "btn btn-sm toggle-button " + (AppState.SelectedScale == 2.ToSheetScale() ? "active" : null));
            builder.AddAttribute(38, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ChangeMilepostScale(2)));
            builder.AddAttribute(39, "title", "0.750 miles per sheet");
            builder.AddContent(40, "0.750");
            builder.CloseElement();
            builder.AddMarkupContent(41, "\r\n            ");
            builder.OpenElement(42, "button");
            builder.AddAttribute(43, "type", "button");
            builder.AddAttribute(44, "class", "btn btn-sm toggle-button " + (AppState.SelectedScale == 3.ToSheetScale() ? "active" : null));
            builder.AddAttribute(45, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ChangeMilepostScale(3)));
            builder.AddAttribute(46, "title", "1.500 miles per sheet");
            builder.AddContent(47, "1.500");
            builder.CloseElement();
            builder.AddMarkupContent(48, "\r\n            ");
            builder.OpenElement(49, "button");
            builder.AddAttribute(50, "type", "button");
            builder.AddAttribute(51, "class", "btn btn-sm toggle-button " + (AppState.SelectedScale == 4.ToSheetScale() ? "active" : null));
            builder.AddAttribute(52, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ChangeMilepostScale(4)));
            builder.AddAttribute(53, "title", "3.000 miles per sheet");
            builder.AddContent(54, "3.000");
            builder.CloseElement();
            // The zoom slider after this group is static markup whose oninput calls JavaScript
            // directly, so the zoom level never passes through .NET or AppState.
            builder.CloseElement();

            // Zoom
            builder.AddMarkupContent(55, "\r\n\r\n        <input class=\"toolbar-item\" id=\"sheetViewZoom\" type=\"range\" min=\"1\" max=\"3\" step=\".5\" value=\"1\" oninput=\"SiteComponents.SheetView.setZoom(this.value);\" title=\"Zoom sheet\">\r\n\r\n        ");

            // Selectors
            builder.OpenElement(56, "div");
            builder.AddAttribute(57, "class", "btn-group toolbar-item");
            builder.AddAttribute(58, "role", "group");
            builder.OpenElement(59, "button");
            builder.AddAttribute(60, "type", "button");
            builder.AddAttribute(61, "class", "btn btn-sm btn-light");
            builder.AddAttribute(62, "title", "Select Road Attributes");
            // This writes the flag on AppState directly; OnInitialized subscribes to the matching
            // visibility-changed events, so other components listening to AppState can react as
            // well.
            builder.AddAttribute(63, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => AppState.AttributeSelectorVisible = !AppState.AttributeSelectorVisible));
            builder.AddContent(64, "Attributes");
            builder.CloseElement();
            builder.AddMarkupContent(65, "\r\n            ");
            builder.OpenElement(66, "button");
            builder.AddAttribute(67, "type", "button");
            builder.AddAttribute(68, "class", "btn btn-sm btn-light");
            builder.AddAttribute(69, "title", "Select Road Features");
            builder.AddAttribute(70, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => AppState.FeatureSelectorVisible = !AppState.FeatureSelectorVisible));
            builder.AddContent(71, "Features");
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(72, "\r\n\r\n        ");

            // GeoLocator is rendered as a child component inside the left-hand flex area, after
            // the selector buttons.
            builder.OpenComponent<GeoLocator>(73);
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(74, "\r\n\r\n    ");

            // Video Log and Print
            builder.OpenElement(75, "div");
            builder.AddAttribute(76, "style", "display:inline-block; margin-right:5px;");
            builder.OpenElement(77, "a");
            // GetVideoLogUrl returns null when no log is available, so the link then has no
            // target; the title below explains why.
            builder.AddAttribute(78, "href", GetVideoLogUrl("P"));
            builder.AddAttribute(79, "target", "_blank");
            builder.AddAttribute(80, "class", "btn btn-sm btn-link");
            builder.AddAttribute(81, "title", GetVideoLogTitle("P"));
            builder.AddContent(82, "Primary Video");
            builder.CloseElement();
            builder.AddMarkupContent(83, "\r\n        ");
            builder.OpenElement(84, "a");
            builder.AddAttribute(85, "href", GetVideoLogUrl("S"));
            builder.AddAttribute(86, "target", "_blank");
            builder.AddAttribute(87, "class", "btn btn-sm btn-link");
            builder.AddAttribute(88, "title", GetVideoLogTitle("S"));
            builder.AddContent(89, "Secondary Video");
            builder.CloseElement();
            builder.AddMarkupContent(90, "\r\n\r\n        ");
            builder.OpenElement(91, "button");
            builder.AddAttribute(92, "type", "button");
            builder.AddAttribute(93, "class", "btn btn-sm btn-light");
            builder.AddAttribute(94, "title", "Print SLD Sheet");
            builder.AddAttribute(95, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => CreatePrintableSheet()));
            // Disabling the button while no segment is selected matters because
            // CreatePrintableSheet reads SelectedSegment without a null check.
            builder.AddAttribute(96, "disabled", AppState.SelectedSegment is null);
            builder.AddMarkupContent(97, "<i class=\"fas fa-print\"></i>");
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();
        }

        #endregion
        #region Private Methods

        //Video Log
        private bool HasVideoLog(string direction)
        {
            // Primary video needs only a selected segment and a video log route. Secondary also
            // needs HasSecondary; for example, "S" with HasSecondary false returns false even
            // though a route exists.
            if (AppState.SelectedSegment is null || AppState.SelectedVideoLogRoute is null || (direction == "S" && AppState.SelectedVideoLogRoute.HasSecondary == false))
            {
                return false;
            }
            return true;
        }

        private string GetVideoLogUrl(string direction)
        {
            if (HasVideoLog(direction) is false)
            {
                return null;
            }

            // The base address comes from LinkUtils for the video log app, using server state and
            // the current navigation base.
            var baseUri = LinkUtils.GetAppBaseUri(LinkUtils.SldApp.VideoLog, ServerState, NavMgr);

            // A segment whose Sri is "X" and MpStart is 2.5, with direction "P", gives
            // "{base}/X/2.5/P". The null-conditional operators never apply here, because
            // HasVideoLog has already rejected a null segment.
            return $"{baseUri}/{AppState.SelectedSegment?.Sri}/{AppState.SelectedSegment?.MpStart}/{direction}";
        }

        private string GetVideoLogTitle(string direction)
        {
            if (HasVideoLog(direction) is false)
            {
                return "No Video Log available for this Route";
            }

            // The direction code is mapped to a word only for display; any value other than "P"
            // reads as Secondary.
            return $"Open the Video Log at this milepost in the {(direction == "P" ? "Primary" : "Secondary")} direction";
        }

        private void CreatePrintableSheet()
        {
            // Only features marked visible are printed. The list is a new copy, so adding the
            // milepost entry below doesn't change AppState.Features.
            var visibleFeatures = AppState.Features.Where(feature => feature.IsVisible).ToList();
            if (AppState.MilepostValuesVisible)
            {
                // Milepost values aren't an AppState feature, so when they are shown they are
                // added to the print list as an extra entry with id "milepostvalues".
                visibleFeatures.Add(new FeatureOptionDto { DisplayName = "Milepost Values", FeatureId = "milepostvalues", IsVisible = true });
            }

            // The first argument is true, unlike any other call shown here, and the landscape and
            // portrait attribute selections both come from the user's saved settings.
            var url = Repo.GetSheetApiUrl(true, AppState.SelectedSegment, AppState.SelectedLegendType, UserConfig.Settings.SelectedLandscapeAttributes, UserConfig.Settings.SelectedPortraitAttributes, visibleFeatures, AppState.User);
            decimal width, height;
            // Layout "L" gives a width of 26599.68 / 10 = 2659.968 and a height of 589.22. Any
            // other value, including null, falls to 1936 by 585.2.
            if (AppState.SelectedSegment.SheetLayoutType == "L")
            {
                width = 26599.68M / 10M;
                height = 589.22M;
            }
            else
            {
                width = 1936;
                height = 585.2M;
            }

            Js.Site.CreatePrintableSheet(url, width, height);
        }

        #endregion
        #region Event Handlers

        private void ChangeMilepostScale(int value)
        {
            // No explicit re-render is needed here because an EventCallback created with this
            // component as receiver re-renders it after the handler runs.
            AppState.SelectedScale = value.ToSheetScale();
        }

        private void ToggleLegendType()
        {
            // Any legend type other than MMS becomes MMS, and MMS becomes SLD.
            AppState.SelectedLegendType = AppState.SelectedLegendType == SheetLegendType.MMS ? SheetLegendType.SLD : SheetLegendType.MMS;
        }

        private void OnSelectedLegendTypeChanged(object sender, EventArgs e)
        {
            // The legend choice is copied into the user's settings before re-rendering; in this
            // component, this is the only place the user config legend is written.
            UserConfig.Settings.LegendType = AppState.SelectedLegendType;
            StateHasChanged();
        }

        /// <summary>
        /// A single handler serves several AppState events, since each only needs the toolbar
        /// re-rendered to refresh active classes, links and the disabled print button.
        /// </summary>
        private void OnAppStateChanged(object sender, EventArgs e)
        {
            StateHasChanged();
        }

        #endregion
        #region Lifecycle Methods

        protected override void OnInitialized()
        {
            // These handlers run whenever AppState raises the events, including changes made by
            // other components, not only by this toolbar's clicks.
            AppState.SelectedSegmentChanged += OnAppStateChanged;
            AppState.FeatureSelectorVisibilityChanged += OnAppStateChanged;
            AppState.AttributeSelectorVisibilityChanged += OnAppStateChanged;
            AppState.SelectedLegendTypeChanged += OnSelectedLegendTypeChanged;
            AppState.SelectedVideoLogRouteChanged += OnAppStateChanged;
        }

        public void Dispose()
        {
            // Each removal must match a subscription in OnInitialized; a missing one would leave
            // AppState holding this instance and calling StateHasChanged on a removed component.
            AppState.SelectedSegmentChanged -= OnAppStateChanged;
            AppState.FeatureSelectorVisibilityChanged -= OnAppStateChanged;
            AppState.AttributeSelectorVisibilityChanged -= OnAppStateChanged;
            AppState.SelectedLegendTypeChanged -= OnSelectedLegendTypeChanged;
            AppState.SelectedVideoLogRouteChanged -= OnAppStateChanged;
        }

        #endregion
    }
}
