/*
 * Shows a single curb as an image viewer with prior and next buttons, wrapped around a summary
 * card of route position, coordinates, location, type and capture month. When parameters are set,
 * it loads the curb and its feature image for the segment held in AppState and publishes the image
 * there. Prior and next clicks go through the base class's NavigateToAdjacentFeature. On success
 * they replace the curb and image, update the selected image and feature detail in AppState, and
 * re-render. When no adjacent curb is returned, a route-extent message is shown instead. The four
 * Get overrides map the base class's abstract lookups onto the repository's curb queries.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using SLDWebBlazor.Client.Services;
using SLDWebBlazor.Shared.Dtos;
using SLDWebBlazor.Client.Utils;
using SLDWebBlazor.Shared.Utils;

namespace SLDWebBlazor.Client.Shared.FeatureViewer
{
    public class CurbViewer
        : FeatureViewerBase<CurbDto>, IDisposable
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Nothing renders until both the curb and its image hold a value, including while the
            // initial loads are still pending.
            if (Curb == null || CurbFeatureImage == null)
                return;

            // The summary is handed to FeatureImageViewer as ChildContent and runs during that
            // component's render, reading Curb at that moment.
            RenderFragment summary = content =>
            {
                content.OpenElement(0, "div");
                content.AddAttribute(1, "style", "flex-grow:1;");
                content.OpenElement(2, "div");
                content.AddAttribute(3, "class", "card");
                content.AddAttribute(4, "style", "height:100%;");
                content.OpenElement(5, "div");
                content.AddAttribute(6, "class", "card-body");
                content.OpenElement(7, "div");
                content.AddAttribute(8, "class", "feature-summary");

                // The first table holds route position and coordinates, and the second holds
                // descriptive fields.
                content.OpenElement(9, "table");
                content.AddAttribute(10, "class", "table table-sm table-borderless");
                content.OpenElement(11, "tbody");
                AddSummaryRow(content, 12, "SRI", Curb.ParentSri);
                // Min and Max keep start at or below end even when the parent's values are
                // reversed. For example, a start of 5.2 and an end of 3.1 display as 3.1 and 5.2.
                // A missing milepost counts as 0, so a null start with an end of 4.0 shows 0 and
                // 4.0.
                AddSummaryRow(content, 13, "Milepost Start",
                    Math.Min(Curb.ParentMpStart.GetValueOrDefault(), Curb.ParentMpEnd.GetValueOrDefault()));
                AddSummaryRow(content, 14, "Milepost End",
                    Math.Max(Curb.ParentMpStart.GetValueOrDefault(), Curb.ParentMpEnd.GetValueOrDefault()));
                content.AddContent(15, FeatureExtensions.LatLongTableRowHtml(Curb));
                content.CloseElement();
                content.CloseElement();

                content.OpenElement(16, "table");
                content.AddAttribute(17, "class", "table table-sm table-borderless");
                content.OpenElement(18, "tbody");
                AddSummaryRow(content, 19, "Location", Curb.LocationDesc);
                AddSummaryRow(content, 20, "Type", Curb.Type);
                AddSummaryRow(content, 21, "Date", TypeUtils.MonthAndYear(CurbFeatureImage.PointTime));
                content.CloseElement();
                content.CloseElement();

                // These four closes match the card wrapper divs opened at sequences 0, 2, 5 and 7.
                content.CloseElement();
                content.CloseElement();
                content.CloseElement();
                content.CloseElement();
            };

            builder.OpenComponent<FeatureImageViewer>(0);
            builder.AddAttribute(1, "OnPriorFeature", EventCallback.Factory.Create<MouseEventArgs>(this, OnPriorCurb));
            builder.AddAttribute(2, "OnNextFeature", EventCallback.Factory.Create<MouseEventArgs>(this, OnNextCurb));
            builder.AddAttribute(3, "SelectedFeature", CurbFeatureImage);
            builder.AddAttribute(4, "Title", "Curb");
            builder.AddAttribute(5, "ChildContent", summary);
            builder.CloseComponent();
        }

        /// <summary>
        /// OpenRegion gives each row its own sequence space, so the inner numbers 0 to 4 can repeat
        /// across rows. The caller's sequence must still be unique within the enclosing fragment.
        /// </summary>
        private static void AddSummaryRow(RenderTreeBuilder builder, int sequence, string label, object? value)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "tr");
            builder.OpenElement(1, "td");
            builder.AddContent(2, label);
            builder.CloseElement();
            builder.OpenElement(3, "td");
            builder.AddContent(4, value);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Besides the parent setting it, navigation overwrites it to track the curb now shown.
        /// </summary>
        [Parameter]
        public int CurbId { get; set; }

        private CurbDto Curb { get; set; } = default!;
        private CurbFeatureImageDto CurbFeatureImage { get; set; } = default!;

        private void OnNextCurb(MouseEventArgs e)
        {
            NavigateToAdjacentCurb(true);
        }

        private void OnPriorCurb(MouseEventArgs e)
        {
            NavigateToAdjacentCurb(false);
        }

        /// <summary>
        /// Because this is async void, the click handler returns before the awaits finish, so the
        /// explicit StateHasChanged at the end is what refreshes the view.
        /// </summary>
        private async void NavigateToAdjacentCurb(bool next)
        {
            var curb = await NavigateToAdjacentFeature(next, Curb);
            if (curb == null) {
                ShowRouteExtentMessage("Curb", next);
                return;
            }

            Curb = curb;
            // The image lookup that follows uses the new id, so this assignment must come first.
            CurbId = Curb.CurbId;
            var curbImageResponse = await Repo.GetCurbFeatureImage(CurbId, AppState.SelectedSegment.Sri);
            CurbFeatureImage = curbImageResponse.GetSuccessfulReturnValueOrDefault();
            AppState.SelectedFeatureImage = CurbFeatureImage;
            // Single throws unless exactly one entry in the map has the value "Curb". Its key
            // becomes the feature type recorded in the selected detail.
            var featureType = FeatureUtils.FeatureTypeNameMap
                .Single(v1 => v1.Value == "Curb").Key;
            AppState.SelectedFeatureDetail = new FeatureDetailDto
            {
                FeatureDetailId = CurbId,
                Type = featureType
            };
            StateHasChanged();
        }

        protected override async Task<IRepositoryResponse<CurbDto>> GetNext(SLDSegmentDto segment, CurbDto dto)
        {
            return await Repo.GetNextCurb(segment, dto);
        }

        protected override async Task<IRepositoryResponse<CurbDto>> GetPrior(SLDSegmentDto segment, CurbDto dto)
        {
            return await Repo.GetPriorCurb(segment, dto);
        }

        protected override async Task<IRepositoryResponse<CurbDto>> GetFirst(SLDSegmentDto segment, CurbDto dto)
        {
            return await Repo.GetFirstCurb(segment, dto);
        }

        protected override async Task<IRepositoryResponse<CurbDto>> GetLast(SLDSegmentDto segment, CurbDto dto)
        {
            return await Repo.GetLastCurb(segment, dto);
        }

        protected override async Task OnParametersSetAsync()
        {
            // AppState.SelectedSegment must be set before this runs, since both lookups read from
            // it. The curb and the image load one after the other.
            var response = await Repo.GetCurb(AppState.SelectedSegment, CurbId);
            Curb = response.GetSuccessfulReturnValueOrDefault();
            var curbImageResponse = await Repo.GetCurbFeatureImage(CurbId, AppState.SelectedSegment.Sri);
            CurbFeatureImage = curbImageResponse.GetSuccessfulReturnValueOrDefault();
            // Publishes the image to shared state even when the lookup produced no value.
            AppState.SelectedFeatureImage = CurbFeatureImage;
        }

        [Inject]
        private IRepository Repo { get; set; } = default!;

        [Inject]
        private IUserConfig UserConfig { get; set; } = default!;

        [Inject]
        private IJsMethods Js { get; set; } = default!;

        [Inject]
        private IApplicationState AppState { get; set; } = default!;

        public void Dispose()
        {
            
        }
    }
}
