/*
 * Shows one curb ramp intersection of the selected segment as a grid of its ramp images beside a
 * summary card, and lets the user step to neighbouring intersections. When parameters are set, it
 * loads the intersection for CurbRampId, then the images of its cluster, and selects the first
 * image. The render tree stays empty until both loads return values. The prior and next buttons go
 * through the base class's adjacent-feature navigation, which calls back into the four Get
 * overrides, and then reload images the same way. The selected image lives in shared application
 * state, which loading, navigation and grid clicks all write and which the highlight and Date row
 * read.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using SLDWebBlazor.Client.Services;
using SLDWebBlazor.Client.Utils;
using SLDWebBlazor.Shared.Dtos;
using SLDWebBlazor.Shared.Utils;


namespace SLDWebBlazor.Client.Shared.FeatureViewer
{
    /// <summary>
    /// Builds its markup by hand in BuildRenderTree rather than from Razor markup. It wraps
    /// everything in a FeatureImageViewer.
    /// </summary>
    public class CurbRampViewer : FeatureViewerBase<CurbRampIntersectionDto>, IDisposable
    {
        [Parameter]
        public int CurbRampId { get; set; }

        [Inject]
        private IRepository Repo { get; set; }
        [Inject]
        private IUserConfig UserConfig { get; set; }
        [Inject]
        private IJsMethods Js { get; set; }
        [Inject]
        private IApplicationState AppState { get; set; }

        /// <summary>
        /// The intersection currently shown, replaced on load and on each successful navigation.
        /// Rendering is skipped while it is null.
        /// </summary>
        private CurbRampIntersectionDto CurbRampIntersection { get; set; }

        /// <summary>
        /// Images of the current intersection's cluster, one grid row each. It is null when loading
        /// failed.
        /// </summary>
        private IEnumerable<CurbRampFeatureImageDto> CurbRampImageFeatures { get; set; }

        /// <summary>
        /// The selection is stored in application state, not in this component. The cast yields
        /// null when that state holds nothing or an image of another type.
        /// </summary>
        private CurbRampFeatureImageDto SelectedCurbRampImageFeature
            => AppState.SelectedFeatureImage as CurbRampFeatureImageDto;

        public void Dispose() { }

        /// <summary>
        /// The two handlers differ only in direction: true steps forward and false steps back.
        /// </summary>
        private void OnNextCurbRampIntersection(MouseEventArgs e) => NavigateToAdjacentCurbRampIntersection(true);
        private void OnPriorCurbRampIntersection(MouseEventArgs e) => NavigateToAdjacentCurbRampIntersection(false);

        private async void NavigateToAdjacentCurbRampIntersection(bool next)
        {
            // The base class navigation uses the current intersection as the starting point. A
            // null result is treated as having reached the end of the route in that direction.
            var newCurbRampIntersection = await NavigateToAdjacentFeature(next, CurbRampIntersection);
            if (newCurbRampIntersection == null)
            {
                // The current intersection, images and selection are left untouched, so the viewer
                // keeps showing the same feature.
                ShowRouteExtentMessage("Curb Ramp", next);
                return;
            }

            CurbRampIntersection = newCurbRampIntersection;

            var clusterId = CurbRampIntersection.ClusterId;
            // Images are looked up by the new intersection's cluster id together with the SRI of
            // the segment in application state.
            var response = await Repo.GetCurbRampFeatureImages(clusterId, AppState.SelectedSegment.Sri);
            CurbRampImageFeatures = response.GetSuccessfulReturnValueOrDefault();

            // The first image of the new cluster becomes the selection, which drops any row picked
            // at the previous intersection. A cluster with no images, or whose images failed to
            // load, selects none and keeps the id and the sheet highlight.
            var newImage = CurbRampImageFeatures?.FirstOrDefault();
            AppState.SelectedFeatureImage = newImage;
            if (newImage == null)
            {
                StateHasChanged();
                return;
            }

            // Keeps the id in step with the shown row, as a grid click also does.
            CurbRampId = newImage.CurbRampId;

            // Single finds the key whose name is "CurbRamp". It throws if the map has no such
            // entry or more than one.
            var featureType = FeatureUtils.FeatureTypeNameMap.Single(v1 => v1.Value == "CurbRamp").Key;
            // Records the newly selected ramp in shared state under the curb ramp type key, with
            // the same id as the image.
            AppState.SelectedFeatureDetail = new FeatureDetailDto
            {
                FeatureDetailId = newImage.CurbRampId,
                Type = featureType,
            };

            // The event callback only sees this async void method return at its first await. Its
            // automatic re-render therefore happens before these changes, and this call renders
            // them.
            StateHasChanged();
        }

        /// <summary>
        /// These four overrides give the base class its repository lookups. Each finds an
        /// intersection relative to the segment and the given intersection.
        /// </summary>
        protected override async Task<IRepositoryResponse<CurbRampIntersectionDto>> GetNext(SLDSegmentDto segment, CurbRampIntersectionDto dto)
        => await Repo.GetNextCurbRampIntersection(segment, dto);

        protected override async Task<IRepositoryResponse<CurbRampIntersectionDto>> GetPrior(SLDSegmentDto segment, CurbRampIntersectionDto dto)
        => await Repo.GetPriorCurbRampIntersection(segment, dto);

        protected override async Task<IRepositoryResponse<CurbRampIntersectionDto>> GetFirst(SLDSegmentDto segment, CurbRampIntersectionDto dto)
        => await Repo.GetFirstCurbRampIntersection(segment, dto);

        protected override async Task<IRepositoryResponse<CurbRampIntersectionDto>> GetLast(SLDSegmentDto segment, CurbRampIntersectionDto dto)
        => await Repo.GetLastCurbRampIntersection(segment, dto);

        /// <summary>
        /// Called by a grid row as a plain delegate rather than an EventCallback, so Blazor does
        /// not re-render this component afterwards unless StateHasChanged is called.
        /// </summary>
        private void OnSelectionChanged(object sender, EventArgs e)
        {
            AppState.SelectedFeatureImage = sender as CurbRampFeatureImageDto;
            CurbRampId = (sender as CurbRampFeatureImageDto).CurbRampId;
            StateHasChanged();
        }

        /// <summary>
        /// Runs on each parameter set and loads by CurbRampId within the segment held in
        /// application state. It sets no StateHasChanged itself, because Blazor renders once the
        /// task completes.
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            var curbRampResponse = await Repo.GetCurbRampIntersection(AppState.SelectedSegment, CurbRampId);
            CurbRampIntersection = curbRampResponse.GetSuccessfulReturnValueOrDefault();
            // An intersection that failed to load has no cluster to ask for images, and renders
            // nothing.
            if (CurbRampIntersection == null) return;

            var response = 
                await Repo.GetCurbRampFeatureImages(CurbRampIntersection.ClusterId, AppState.SelectedSegment.Sri);
            CurbRampImageFeatures = response.GetSuccessfulReturnValueOrDefault();

            // Every load resets the selection to the cluster's first image, or to null when the
            // list is empty or missing.
            var newImage = CurbRampImageFeatures?.FirstOrDefault();
            AppState.SelectedFeatureImage = newImage;
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Nothing renders until the intersection and its image list have non-null values, so
            // the first render before loading finishes is empty.
            if (CurbRampIntersection is null || CurbRampImageFeatures is null)
            {
                return;
            }

            // Sequence numbers below are fixed per source position. Blazor matches frames between
            // renders by them, so the loop reuses 11 to 14 on each pass.
            builder.OpenComponent<FeatureImageViewer>(0);
            // Creating the callback with this component as receiver makes Blazor re-render it
            // after the handler returns.
            builder.AddAttribute(1, "OnPriorFeature", EventCallback.Factory.Create<MouseEventArgs>(this, OnPriorCurbRampIntersection));
            builder.AddAttribute(2, "OnNextFeature", EventCallback.Factory.Create<MouseEventArgs>(this, OnNextCurbRampIntersection));
            // The image viewer is given the selection from application state, so it follows grid
            // clicks and navigation.
            builder.AddAttribute(3, "SelectedFeature", SelectedCurbRampImageFeature);
            builder.AddAttribute(4, "Title", "Curb Ramp Intersection");
            // The child content has two parts: the ramp grid table, then a flexible card with the
            // intersection summary.
            builder.AddAttribute(5, "ChildContent", (RenderFragment)(content => {
                content.OpenElement(6, "div");
                content.OpenElement(7, "table");
                content.AddAttribute(8, "class", "table table-sm table-bordered table-hover feature-grid");
                content.AddMarkupContent(9, "<thead><tr><th>Location</th>\r\n                    <th>Existing</th>\r\n                    <th>Detectable Warning Surface</th>\r\n                    <th>Flush With Gutter</th>\r\n                    <th>Flush With Street</th>\r\n                    <th>Landing Needeed</th>\r\n                    <th>Landing Meets Width</th>\r\n                    <th>Ramp Meets Width</th>\r\n                    <th>Ramp Meets Crosswalk</th></tr></thead>\r\n            ");
                content.OpenElement(10, "tbody");
                // Rows follow the order of the image list, which is also the order that picks the
                // first image as the default selection.
                foreach(CurbRampFeatureImageDto image in CurbRampImageFeatures)
                {
                    content.OpenComponent<CurbRampViewerGridRow>(11);
                    content.AddAttribute(12, "CurbRamp", image);
                    // A highlight appears only when there is a choice to show. With one image no
                    // row is marked. With three images and the second selected, only the second is
                    // marked.
                    content.AddAttribute(13, "IsSelected", CurbRampImageFeatures.Count() > 1 && image == SelectedCurbRampImageFeature);
                    content.AddAttribute(14, "SelectionChanged", (Action<object, EventArgs>)OnSelectionChanged);
                    content.CloseComponent();
                }
                
                // These close tbody, then the table, then the grid's wrapping div.
                content.CloseElement();
                content.CloseElement();
                
                content.CloseElement();
                content.AddMarkupContent(15, "\r\n\r\n    ");
                // This div grows to fill the remaining width and holds the summary card.
                content.OpenElement(16, "div");
                content.AddAttribute(17, "style", "flex-grow:1;");
                content.OpenElement(18, "div");
                content.AddAttribute(19, "class", "card");
                content.AddAttribute(20, "style", "height:100%;");
                content.OpenElement(21, "div");
                content.AddAttribute(22, "class", "card-body");
                content.OpenElement(23, "div");
                content.AddAttribute(24, "class", "feature-summary");
                content.OpenElement(25, "table");
                content.AddAttribute(26, "class", "table table-sm table-borderless");
                content.OpenElement(27, "tbody");
                content.OpenElement(28, "tr");
                content.AddMarkupContent(29, "<td>SRI</td>\r\n                                ");
                content.OpenElement(30, "td");
                // SRI and milepost come from the intersection, not from the selected image.
                content.AddContent(31, CurbRampIntersection.Sri);
                content.CloseElement();
                
                content.CloseElement();
                content.AddMarkupContent(32, "\r\n                            ");
                content.OpenElement(33, "tr");
                content.AddMarkupContent(34, "<td>Milepost</td>\r\n                                ");
                content.OpenElement(35, "td");
                content.AddContent(36, CurbRampIntersection.MpStart);
                content.CloseElement();
                
                content.CloseElement();
                content.AddMarkupContent(37, "\r\n                            ");
                // The latitude and longitude row comes from a shared helper built from the
                // intersection.
                content.AddContent(38, FeatureExtensions.LatLongTableRowHtml(CurbRampIntersection));
                content.CloseElement();
                
                content.CloseElement();
                content.AddMarkupContent(39, "\r\n                    ");
                // A second borderless table lists street details and the compliance rate.
                content.OpenElement(40, "table");
                content.AddAttribute(41, "class", "table table-sm table-borderless");
                content.OpenElement(42, "tbody");
                content.OpenElement(43, "tr");
                content.AddMarkupContent(44, "<td>Street Type</td>\r\n                                ");
                content.OpenElement(45, "td");
                content.AddContent(46, CurbRampIntersection.StreetType);
                content.CloseElement();
                
                content.CloseElement();
                content.AddMarkupContent(47, "\r\n                            ");
                content.OpenElement(48, "tr");
                content.AddMarkupContent(49, "<td>Street Name</td>\r\n                                ");
                content.OpenElement(50, "td");
                content.AddContent(51, CurbRampIntersection.StreetName);
                content.CloseElement();
                
                content.CloseElement();
                content.AddMarkupContent(52, "\r\n                            ");
                content.OpenElement(53, "tr");
                content.AddMarkupContent(54, "<td>Compliance Rate</td>\r\n                                ");
                content.OpenElement(55, "td");
                content.AddContent(56, CurbRampIntersection.ComplianceRate);
                content.CloseElement();
                
                content.CloseElement();
                content.AddMarkupContent(57, "\r\n                            ");
                content.OpenElement(58, "tr");
                content.AddMarkupContent(59, "<td>Date</td>\r\n                                ");
                content.OpenElement(60, "td");
                // Unlike the other values, Date comes from the selected image, so it changes when
                // another row is picked.
                content.AddContent(61, TypeUtils.MonthAndYear(SelectedCurbRampImageFeature.PointTime));
                content.CloseElement();
                
                content.CloseElement();
                
                // These close, in order, tbody, the street table, the feature-summary div,
                // card-body, card and the flexible div.
                content.CloseElement();
                
                content.CloseElement();
                
                content.CloseElement();
                
                content.CloseElement();
                
                content.CloseElement();
                
                content.CloseElement();
            }
            ));
            // Closes the FeatureImageViewer opened at the start of the render.
            builder.CloseComponent();
        }
    }
}
