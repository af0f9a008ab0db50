using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using SLDWebBlazor.Client.Services;
using SLDWebBlazor.Client.Utils;
using SLDWebBlazor.Shared.Dtos;
using SLDWebBlazor.Shared.Utils;


namespace SLDWebBlazor.Client.Shared.FeatureViewer
{
    /// <summary>
    /// Viewer for one curb-ramp intersection. It loads the intersection that holds CurbRampId,
    /// lists its ramp images in a grid, and steps along the selected segment through the base class
    /// navigation.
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

        private CurbRampIntersectionDto CurbRampIntersection { get; set; }

        private IEnumerable<CurbRampFeatureImageDto> CurbRampImageFeatures { get; set; }

        /// <summary>
        /// The selection lives in shared app state so other components see the same image. The cast
        /// yields null when the stored image is another feature type.
        /// </summary>
        private CurbRampFeatureImageDto SelectedCurbRampImageFeature
            => AppState.SelectedFeatureImage as CurbRampFeatureImageDto;

        public void Dispose() { }

        private void OnNextCurbRampIntersection(MouseEventArgs e) => NavigateToAdjacentCurbRampIntersection(true);
        private void OnPriorCurbRampIntersection(MouseEventArgs e) => NavigateToAdjacentCurbRampIntersection(false);

        /// <summary>
        /// Runs as async void behind an EventCallback, so the callback finishes at the first await
        /// and its automatic re-render comes before any data arrives. The StateHasChanged at the
        /// end is what shows the new intersection.
        /// </summary>
        private async void NavigateToAdjacentCurbRampIntersection(bool next)
        {
            var newCurbRampIntersection = await NavigateToAdjacentFeature(next, CurbRampIntersection);
            // A null result means the route extent was reached in that direction. The current
            // intersection and its images stay as they were.
            if (newCurbRampIntersection == null)
            {
                ShowRouteExtentMessage("Curb Ramp", next);
                return;
            }

            CurbRampIntersection = newCurbRampIntersection;

            // The intersection must be replaced first, because the image query is keyed by its
            // cluster id.
            var clusterId = CurbRampIntersection.ClusterId;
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

            // Assigning the parameter here does not rerun OnParametersSetAsync. It only keeps the
            // id in step with the selected image.
            CurbRampId = newImage.CurbRampId;

            // Single throws unless exactly one map entry has the value "CurbRamp".
            var featureType = FeatureUtils.FeatureTypeNameMap.Single(v1 => v1.Value == "CurbRamp").Key;
            AppState.SelectedFeatureDetail = new FeatureDetailDto
            {
                FeatureDetailId = newImage.CurbRampId,
                Type = featureType,
            };

            StateHasChanged();
        }

        /// <summary>
        /// These four overrides give the base navigation its repository calls for this feature
        /// type.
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
        /// The sender is the image of the row that raised SelectionChanged. It becomes both the
        /// shared selection and CurbRampId.
        /// </summary>
        private void OnSelectionChanged(object sender, EventArgs e)
        {
            AppState.SelectedFeatureImage = sender as CurbRampFeatureImageDto;
            CurbRampId = (sender as CurbRampFeatureImageDto).CurbRampId;
            StateHasChanged();
        }

        /// <summary>
        /// Runs on every parameter set, including the first. The intersection loads before its
        /// images because the image query needs its cluster id. Each run resets the selection to
        /// the first image.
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

            var newImage = CurbRampImageFeatures?.FirstOrDefault();
            AppState.SelectedFeatureImage = newImage;
        }

        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            // Nothing renders until the intersection and its image list have non-null values, so
            // the first render before loading finishes is empty.
            if (CurbRampIntersection is null || CurbRampImageFeatures is null)
            {
                return;
            }

            // Sequence numbers belong to the source position, not the row. The loop reuses 11–14
            // for every row, and the diff matches rows by position.
            __builder.OpenComponent<FeatureImageViewer>(0);
            __builder.AddAttribute(1, "OnPriorFeature", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>((object)this, new System.Action<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(OnPriorCurbRampIntersection)));
            __builder.AddAttribute(2, "OnNextFeature", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>((object)this, new System.Action<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(OnNextCurbRampIntersection)));
            // The image viewer shows whichever image is selected in shared state.
            __builder.AddAttribute(3, "SelectedFeature", SelectedCurbRampImageFeature);
            __builder.AddAttribute(4, "Title", "Curb Ramp Intersection");
            __builder.AddAttribute(5, "ChildContent", new Microsoft.AspNetCore.Components.RenderFragment((__builder2) => {
                __builder2.OpenElement(6, "div");
                __builder2.OpenElement(7, "table");
                __builder2.AddAttribute(8, "class", "table table-sm table-bordered table-hover feature-grid");
                __builder2.AddMarkupContent(9, "<thead><tr><th>Location</th>\r\n                    <th>Existing</th>\r\n                    <th>Detectable Warning Surface</th>\r\n                    <th>Flush With Gutter</th>\r\n                    <th>Flush With Street</th>\r\n                    <th>Landing Needeed</th>\r\n                    <th>Landing Meets Width</th>\r\n                    <th>Ramp Meets Width</th>\r\n                    <th>Ramp Meets Crosswalk</th></tr></thead>\r\n            ");
                __builder2.OpenElement(10, "tbody");
                foreach(CurbRampFeatureImageDto image in CurbRampImageFeatures)
                {
                    __builder2.OpenComponent<SLDWebBlazor.Client.Shared.FeatureViewer.CurbRampViewerGridRow>(11);
                    __builder2.AddAttribute(12, "CurbRamp", image);
                    // A row is highlighted only when there is more than one to choose from. The
                    // comparison is by reference, which matches because the selection is taken
                    // from this same sequence.
                    __builder2.AddAttribute(13, "IsSelected", CurbRampImageFeatures.Count() > 1 && image == SelectedCurbRampImageFeature);
                    __builder2.AddAttribute(14, "SelectionChanged", (System.Action<object, System.EventArgs>)(OnSelectionChanged));
                    __builder2.CloseComponent();
                }
                
                __builder2.CloseElement();
                __builder2.CloseElement();
                
                __builder2.CloseElement();
                __builder2.AddMarkupContent(15, "\r\n\r\n    ");
                __builder2.OpenElement(16, "div");
                __builder2.AddAttribute(17, "style", "flex-grow:1;");
                __builder2.OpenElement(18, "div");
                __builder2.AddAttribute(19, "class", "card");
                __builder2.AddAttribute(20, "style", "height:100%;");
                __builder2.OpenElement(21, "div");
                __builder2.AddAttribute(22, "class", "card-body");
                __builder2.OpenElement(23, "div");
                __builder2.AddAttribute(24, "class", "feature-summary");
                __builder2.OpenElement(25, "table");
                __builder2.AddAttribute(26, "class", "table table-sm table-borderless");
                __builder2.OpenElement(27, "tbody");
                __builder2.OpenElement(28, "tr");
                __builder2.AddMarkupContent(29, "<td>SRI</td>\r\n                                ");
                __builder2.OpenElement(30, "td");
                __builder2.AddContent(31, CurbRampIntersection.Sri);
                __builder2.CloseElement();
                
                __builder2.CloseElement();
                __builder2.AddMarkupContent(32, "\r\n                            ");
                __builder2.OpenElement(33, "tr");
                __builder2.AddMarkupContent(34, "<td>Milepost</td>\r\n                                ");
                __builder2.OpenElement(35, "td");
                __builder2.AddContent(36, CurbRampIntersection.MpStart);
                __builder2.CloseElement();
                
                __builder2.CloseElement();
                __builder2.AddMarkupContent(37, "\r\n                            ");
                __builder2.AddContent(38, FeatureExtensions.LatLongTableRowHtml(CurbRampIntersection));
                __builder2.CloseElement();
                
                __builder2.CloseElement();
                __builder2.AddMarkupContent(39, "\r\n                    ");
                __builder2.OpenElement(40, "table");
                __builder2.AddAttribute(41, "class", "table table-sm table-borderless");
                __builder2.OpenElement(42, "tbody");
                __builder2.OpenElement(43, "tr");
                __builder2.AddMarkupContent(44, "<td>Street Type</td>\r\n                                ");
                __builder2.OpenElement(45, "td");
                __builder2.AddContent(46, CurbRampIntersection.StreetType);
                __builder2.CloseElement();
                
                __builder2.CloseElement();
                __builder2.AddMarkupContent(47, "\r\n                            ");
                __builder2.OpenElement(48, "tr");
                __builder2.AddMarkupContent(49, "<td>Street Name</td>\r\n                                ");
                __builder2.OpenElement(50, "td");
                __builder2.AddContent(51, CurbRampIntersection.StreetName);
                __builder2.CloseElement();
                
                __builder2.CloseElement();
                __builder2.AddMarkupContent(52, "\r\n                            ");
                __builder2.OpenElement(53, "tr");
                __builder2.AddMarkupContent(54, "<td>Compliance Rate</td>\r\n                                ");
                __builder2.OpenElement(55, "td");
                __builder2.AddContent(56, CurbRampIntersection.ComplianceRate);
                __builder2.CloseElement();
                
                __builder2.CloseElement();
                __builder2.AddMarkupContent(57, "\r\n                            ");
                __builder2.OpenElement(58, "tr");
                __builder2.AddMarkupContent(59, "<td>Date</td>\r\n                                ");
                __builder2.OpenElement(60, "td");
                // The date comes from the selected image, not the intersection, so it changes when
                // another row is selected.
                __builder2.AddContent(61, SLDWebBlazor.Client.Utils.TypeUtils.MonthAndYear(SelectedCurbRampImageFeature.PointTime));
                __builder2.CloseElement();
                
                __builder2.CloseElement();
                
                __builder2.CloseElement();
                
                __builder2.CloseElement();
                
                __builder2.CloseElement();
                
                __builder2.CloseElement();
                
                __builder2.CloseElement();
                
                __builder2.CloseElement();
            }
            ));
            __builder.CloseComponent();
        }
    }
}
