/*
 * Lays out the main sheet page as a CSS grid: a 190px sheet selector column, then an inner
 * four-column grid holding the sheet viewer (or a welcome screen), the feature viewer, the
 * attribute selector and the feature selector. ColumnLayout computes the inner grid's column
 * widths, collapsing any panel that the shared application state marks hidden. The feature
 * viewer's width can be dragged through pointer callbacks handed to FeatureViewer. Route values,
 * or else the segment saved in user settings, choose the sheet. Application-state events
 * subscribed in OnInitialized re-render the page, and a segment change also saves the segment,
 * updates the deep link and requests the neighbouring sheets.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using SLDWebBlazor.Client.Services;
using SLDWebBlazor.Client.Shared.AttributeOptions;
using SLDWebBlazor.Client.Shared.FeatureOptions;
using SLDWebBlazor.Client.Shared.FeatureViewer;
using SLDWebBlazor.Client.Shared.SheetSelector;
using SLDWebBlazor.Client.Shared.SheetViewer;
using SLDWebBlazor.Client.Shared.Widgets;
using SLDWebBlazor.Client.Utils;
using SLDWebBlazor.Shared;
using SLDWebBlazor.Shared.Dtos;

namespace SLDWebBlazor.Client.Pages
{
    /// <summary>
    /// The second route fills Sri, MPStart and Scale from the URL. MPEnd has no route segment, so
    /// it only gets a value from a saved segment.
    /// </summary>
    [Route("/")]
    [Route("/{sri}/{mpStart:decimal}/{scale:int}")]
    public class Index : ComponentBase, IDisposable
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "id", "sldGrid");
            builder.AddAttribute(2, "style", "display:grid; grid-template-rows:100%; grid-template-columns:190px 1fr; width:100%; height:100%;");

            // Sheet selector
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "style", "grid-row:1; grid-column:1; display:grid; grid-template-rows:min-content 1fr; grid-template-columns:1fr; width:100%; height:100%;");
            builder.OpenComponent<Shared.SheetSelector.SheetSelector>(5);
            builder.AddAttribute(6, "Sri", Sri);
            builder.AddAttribute(7, "MPStart", MPStart);
            builder.AddAttribute(8, "Scale", Scale);
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(9, "\r\n\r\n        ");

            builder.OpenElement(10, "div");
            // ColumnLayout is evaluated on every render, so the column widths follow the
            // visibility flags and the dragged width.
            builder.AddAttribute(11, "style", "grid-row:1; grid-column:2; display:grid; grid-template-rows:100%; grid-template-columns:" + ColumnLayout + "; width:100%; height:100%;");

            // Sheet content
            builder.OpenElement(12, "div");
            builder.AddAttribute(13, "id", "sheetViewerColumn");
            builder.AddAttribute(14, "style", "grid-row:1; grid-column:1; display:grid; grid-template-rows:min-content 100%; grid-template-columns:100%; width:100%; height:100%; " + (ShowWelcomeScreen ? "border-left:1px solid lightgray;" : null));
            if (ShowWelcomeScreen)
            {
                builder.OpenComponent<Welcome>(15);
                builder.CloseComponent();
            }
            else
            {
                builder.OpenComponent<Shared.SheetViewer.SheetViewer>(16);
                builder.CloseComponent();
            }
            builder.CloseElement();
            builder.AddMarkupContent(17, "\r\n\r\n            ");

            // Feature viewer
            builder.OpenElement(18, "div");
            builder.AddAttribute(19, "id", "featureViewerColumn");
            // The feature viewer column is hidden while no feature detail is selected, which
            // matches the zero width ColumnLayout gives it.
            builder.AddAttribute(20, "style", "grid-row:1; grid-column:2; display:" + (AppState.SelectedFeatureDetail == null ? "none" : "grid") + "; grid-template-rows:min-content 1fr; grid-template-columns:1fr; width:100%; height:100%;");
            builder.OpenComponent<Shared.FeatureViewer.FeatureViewer>(21);
            // Passing this page as receiver makes Blazor call its StateHasChanged after each
            // callback returns.
            builder.AddAttribute(22, "GridResizeHorzMouseMove", EventCallback.Factory.Create<MouseEventArgs>(this, GridResizeHorzMouseMove));
            builder.AddAttribute(23, "StartGridResizeHorz", EventCallback.Factory.Create<PointerEventArgs>(this, StartGridResizeHorz));
            builder.AddAttribute(24, "EndGridResizeHorz", EventCallback.Factory.Create<PointerEventArgs>(this, EndGridResizeHorz));
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(25, "\r\n\r\n            ");

            // Attribute selector
            builder.OpenElement(26, "div");
            builder.AddAttribute(27, "style", "grid-row:1; grid-column:3; display:" + (AppState.AttributeSelectorVisible ? "grid" : "none") + "; grid-template-rows:min-content 1fr; grid-template-columns:min-content; width:100%; height:100%;");
            builder.OpenComponent<AttributeOptionSelector>(28);
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(29, "\r\n\r\n            ");

            // Feature selector
            builder.OpenElement(30, "div");
            builder.AddAttribute(31, "style", "grid-row:1; grid-column:4; display:" + (AppState.FeatureSelectorVisible ? "grid" : "none") + "; grid-template-rows:min-content 1fr; grid-template-columns:min-content; width:100%; height:100%;");
            builder.OpenComponent<FeatureOptionSelector>(32);
            builder.CloseComponent();
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
        }

        [Inject]
        private NavigationManager NavMgr { get; set; }

        [Inject]
        private IUserConfig UserConfig { get; set; }

        [Inject]
        private IJsMethods Js { get; set; }

        [Inject]
        private IApplicationState AppState { get; set; }

        [Inject]
        private IRepository Repo { get; set; }

        [Parameter]
        public string Sri { get; set; }

        [Parameter]
        public decimal MPStart { get; set; }

        [Parameter]
        public decimal MPEnd { get; set; }

        [Parameter]
        public int Scale { get; set; }

        /// <summary>
        /// True when initialization finds no Sri. It is cleared the first time the selected segment
        /// changes.
        /// </summary>
        private bool ShowWelcomeScreen { get; set; }

        /// <summary>
        /// CSS width of the feature viewer column. It stays "1fr" until a drag applies a move, then
        /// holds a pixel value such as "420px".
        /// </summary>
        private string FeatureViewerCssWidth { get; set; } = "1fr";

        /// <summary>
        /// Pixel width measured at drag start; each applied move adjusts it.
        /// </summary>
        private double FeatureViewerPixelWidth { get; set; }

        /// <summary>
        /// Gates GridResizeHorzMouseMove so moves only count between StartGridResizeHorz and
        /// EndGridResizeHorz.
        /// </summary>
        private bool Resizing { get; set; }

        /// <summary>
        /// Screen x of the pointer when the drag started or when the last move was applied. Deltas
        /// are measured from it.
        /// </summary>
        private double ScreenX { get; set; }

        /// <summary>
        /// Starts a drag. It captures the pointer on the resize handle, measures the feature viewer
        /// column's computed width, and records the pointer's screen x as the baseline.
        /// </summary>
        private async void StartGridResizeHorz(PointerEventArgs e)
        {
            Js.Native.SetPointerCapture("#divFeatureViewerGridResizeHorz", e.PointerId);
            Resizing = true;
            string cssWidth = await Js.Native.GetComputedStyleValue("#featureViewerColumn", "width");
            // The computed style is a string such as "412.5px". Stripping "px" leaves the number
            // for double.Parse.
            FeatureViewerPixelWidth = double.Parse(cssWidth.Replace("px", ""));
            ScreenX = e.ScreenX;
        }

        private void EndGridResizeHorz(PointerEventArgs e)
        {
            Js.Native.ReleasePointerCapture("#divFeatureViewerGridResizeHorz", e.PointerId);
            Resizing = false;
        }

        /// <summary>
        /// Widens the feature viewer by how far the pointer moved left of the baseline. For
        /// example, a baseline of 900 and a pointer at 880 give a delta of 20, turning a 400px
        /// column into 420px. Moving right gives a negative delta and narrows it.
        /// </summary>
        private async void GridResizeHorzMouseMove(MouseEventArgs e)
        {
            if (!Resizing)
                return;
            double delta = ScreenX - e.ScreenX;
            // Moves under 5px are ignored without updating the baseline, so small movements
            // accumulate until they reach 5px.
            if (Math.Abs(delta) < 5)
                return;

            string cssWidth = await Js.Native.GetComputedStyleValue("#sheetViewerColumn", "width");
            double width = double.Parse(cssWidth.Replace("px", ""));
            // Rejects a move that would leave the sheet viewer under 250px. For example, a 260px
            // sheet column with a delta of 20 gives 240, so the move is skipped.
            if (width - delta < 250)
                return;

            FeatureViewerPixelWidth += delta;
            // Shrinking the feature viewer is clamped at 250px rather than rejected.
            if (FeatureViewerPixelWidth < 250)
                FeatureViewerPixelWidth = 250;
            FeatureViewerCssWidth = $"{FeatureViewerPixelWidth}px";

            // The baseline only moves after a move is applied, so skipped moves keep counting from
            // the old position.
            ScreenX = e.ScreenX;
        }

        /// <summary>
        /// Builds grid-template-columns for the inner grid, in the order sheet, feature viewer,
        /// attribute selector, feature selector. For example, with a feature selected, only the
        /// feature selector visible and a dragged width of 420px, it returns "1fr 420px 0
        /// min-content".
        /// </summary>
        private string ColumnLayout
        {
            get
            {
                string sheetColumnWidth = "1fr";
                string featureViewerColumnWidth = FeatureViewerCssWidth;
                string attributeSelectorColumnWidth = "min-content";
                string featureSelectorColumnWidth = "min-content";

                if (AppState.SelectedFeatureDetail == null)
                    featureViewerColumnWidth = "0";
                if (!AppState.FeatureSelectorVisible)
                    featureSelectorColumnWidth = "0";
                if (!AppState.AttributeSelectorVisible)
                    attributeSelectorColumnWidth = "0";
                return $"{sheetColumnWidth} {featureViewerColumnWidth} {attributeSelectorColumnWidth} {featureSelectorColumnWidth}";
            }
        }

        /// <summary>
        /// Shared by three application-state events that only need a re-render.
        /// </summary>
        private void OnAppStateChanged(object sender, EventArgs e)
        {
            StateHasChanged();
        }

        /// <summary>
        /// Saves the new segment to user settings and the deep link. If both a selected segment and
        /// the segment list exist, it requests the sheets after and before it, using the current
        /// legend type, attribute selections and user, without awaiting the calls.
        /// </summary>
        private void OnSelectedSegmentChanged(object sender, EventArgs e)
        {
            UserConfig.Settings.Segment = AppState.SelectedSegment;
            Js.Site.SetDeepLink(AppState.SelectedSegment);
            if (AppState.SelectedSegment is not null && AppState.Segments is not null)
            {
                if (SegmentUtils.TryGetNextSegment(AppState.Segments, AppState.SelectedSegment, out SLDSegmentDto nextSegment))
                    Repo.GetSheet(false, nextSegment, AppState.SelectedLegendType, UserConfig.Settings.SelectedLandscapeAttributes, UserConfig.Settings.SelectedPortraitAttributes, null, AppState.User);
                if (SegmentUtils.TryGetPriorSegment(AppState.Segments, AppState.SelectedSegment, out SLDSegmentDto priorSegment))
                    Repo.GetSheet(false, priorSegment, AppState.SelectedLegendType, UserConfig.Settings.SelectedLandscapeAttributes, UserConfig.Settings.SelectedPortraitAttributes, null, AppState.User);

                StateHasChanged();
            }

            // The first segment change replaces the welcome screen with the sheet viewer.
            if (ShowWelcomeScreen)
            {
                ShowWelcomeScreen = false;
                StateHasChanged();
            }
        }

        /// <summary>
        /// Blazor runs this after OnInitialized has subscribed to the events. It waits for user
        /// settings to load before copying the legend type and basemap into app state.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            await UserConfig.Initialization;
            AppState.SelectedLegendType = UserConfig.Settings.LegendType;
            // A null saved basemap keeps whatever basemap app state already holds.
            AppState.SelectedBasemap = UserConfig.Settings.Basemap ?? AppState.SelectedBasemap;
            SLDSegmentDto savedSegment = UserConfig.Settings.Segment;
            // A route Sri takes precedence. The saved segment only fills in when the URL gave
            // none, for example on visiting "/".
            if (string.IsNullOrWhiteSpace(Sri) && savedSegment is not null)
            {
                Sri = savedSegment.Sri;
                MPStart = savedSegment.MpStart;
                MPEnd = savedSegment.MpEnd;
                Scale = savedSegment.Scale;
            }
            // The welcome screen shows only when neither the route nor the saved settings supply
            // an Sri.
            ShowWelcomeScreen = string.IsNullOrWhiteSpace(Sri);
            StateHasChanged();
        }

        /// <summary>
        /// App state is a scoped service that can outlive this page, so every handler added here is
        /// removed again in Dispose.
        /// </summary>
        protected override void OnInitialized()
        {
            AppState.SelectedFeatureDetailChanged += OnAppStateChanged;
            AppState.FeatureSelectorVisibilityChanged += OnAppStateChanged;
            AppState.AttributeSelectorVisibilityChanged += OnAppStateChanged;
            AppState.SelectedSegmentChanged += OnSelectedSegmentChanged;
        }

        public void Dispose()
        {
            AppState.SelectedFeatureDetailChanged -= OnAppStateChanged;
            AppState.FeatureSelectorVisibilityChanged -= OnAppStateChanged;
            AppState.AttributeSelectorVisibilityChanged -= OnAppStateChanged;
            AppState.SelectedSegmentChanged -= OnSelectedSegmentChanged;
        }
    }
}
