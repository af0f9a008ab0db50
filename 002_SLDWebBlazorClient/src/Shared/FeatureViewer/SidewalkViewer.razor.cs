/*
 * Shows one sidewalk's details beside its feature image, and lets the user step to the prior or
 * next sidewalk on the selected segment. OnParametersSetAsync fetches the sidewalk and its image
 * for SidewalkId and the segment taken from application state. BuildRenderTree hands the image to
 * FeatureImageViewer and nests a summary card inside it. The prior and next buttons run
 * NavigateToAdjacentSidewalk, which asks the base class for the neighbouring record, fetches its
 * image and writes the new image and feature selection to application state. The four Get
 * overrides give the base class the repository's sidewalk queries.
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
    public class SidewalkViewer : FeatureViewerBase<SidewalkDto>, IDisposable
    {
        /// <summary>
        /// Id of the sidewalk to show. Parameter loading reads it, and navigation resets it to the
        /// displayed record's id.
        /// </summary>
        [Parameter]
        public int SidewalkId { get; set; }

        /// <summary>
        /// Stays null until a lookup succeeds.
        /// </summary>
        private SidewalkDto? Sidewalk { get; set; }
        [Inject] private IRepository Repo { get; set; } = null!;
        [Inject] private IUserConfig UserConfig { get; set; } = null!;
        [Inject] private IJsMethods Js { get; set; } = null!;
        private SidewalkFeatureImageDto? SidewalkFeatureImage { get; set; }
        /// <summary>
        /// Supplies the selected segment and its Sri to every lookup, and holds the selected image
        /// and feature detail for the rest of the client.
        /// </summary>
        [Inject] private IApplicationState AppState { get; set; } = null!;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Nothing renders unless both the sidewalk and its image loaded. This also covers
            // renders that happen while OnParametersSetAsync is still awaiting.
            if (Sidewalk is null || SidewalkFeatureImage is null)
                return;

            // The literal sequence numbers keep each frame identifiable to Blazor's diff between
            // renders.
            builder.OpenComponent<FeatureImageViewer>(0);
            builder.AddAttribute(1, "OnPriorFeature", EventCallback.Factory.Create<MouseEventArgs>(this, OnPriorSidewalk));
            builder.AddAttribute(2, "OnNextFeature", EventCallback.Factory.Create<MouseEventArgs>(this, OnNextSidewalk));
            builder.AddAttribute(3, "SelectedFeature", SidewalkFeatureImage);
            builder.AddAttribute(4, "Title", "Sidewalk");
            builder.AddAttribute(5, "ChildContent", (RenderFragment)(body =>
            {
                body.OpenElement(6, "div");
                body.AddAttribute(7, "style", "flex-grow:1;");
                body.OpenElement(8, "div");
                body.AddAttribute(9, "class", "card");
                body.AddAttribute(10, "style", "height:100%;");
                body.OpenElement(11, "div");
                body.AddAttribute(12, "class", "card-body");
                body.OpenElement(13, "div");
                body.AddAttribute(14, "class", "feature-summary");

                body.OpenElement(15, "table");
                body.AddAttribute(16, "class", "table table-sm table-borderless");
                body.OpenElement(17, "tbody");

                body.OpenElement(18, "tr");
                body.AddMarkupContent(19, "<td>SRI</td>");
                body.OpenElement(20, "td");
                body.AddContent(21, Sidewalk.ParentSri);
                body.CloseElement();
                body.CloseElement();

                body.OpenElement(22, "tr");
                body.AddMarkupContent(23, "<td>Milepost Start</td>");
                body.OpenElement(24, "td");
                // The smaller parent milepost is shown as Start and the larger as End, with null
                // read as 0. For example, start 0.8 and end 2.4 show 0.8 and 2.4, and swapped
                // inputs show the same.
                body.AddContent(25, Math.Min(Sidewalk.ParentMpStart ?? 0, Sidewalk.ParentMpEnd ?? 0));
                body.CloseElement();
                body.CloseElement();

                body.OpenElement(26, "tr");
                body.AddMarkupContent(27, "<td>Milepost End</td>");
                body.OpenElement(28, "td");
                body.AddContent(29, Math.Max(Sidewalk.ParentMpStart ?? 0, Sidewalk.ParentMpEnd ?? 0));
                body.CloseElement();
                body.CloseElement();

                // The helper returns a MarkupString, which this AddContent overload adds as
                // markup, so the row is parsed as a table row.
                body.AddContent(30, Sidewalk.LatLongTableRowHtml());

                // Ends the tbody and then the first table.
                body.CloseElement();
                body.CloseElement();

                body.OpenElement(31, "table");
                body.AddAttribute(32, "class", "table table-sm table-borderless");
                body.OpenElement(33, "tbody");

                body.OpenElement(34, "tr");
                body.AddMarkupContent(35, "<td>Location</td>");
                body.OpenElement(36, "td");
                body.AddContent(37, Sidewalk.LocationDesc);
                body.CloseElement();
                body.CloseElement();

                body.OpenElement(38, "tr");
                body.AddMarkupContent(39, "<td>Type</td>");
                body.OpenElement(40, "td");
                body.AddContent(41, Sidewalk.Type);
                body.CloseElement();
                body.CloseElement();

                body.OpenElement(42, "tr");
                body.AddMarkupContent(43, "<td>Width</td>");
                body.OpenElement(44, "td");
                // "n2" gives two decimals plus the current culture's group separator, so 1234.5
                // shows as 1,234.50 under en-US.
                body.AddContent(45, Sidewalk.Width.ToString("n2"));
                body.CloseElement();
                body.CloseElement();

                body.OpenElement(46, "tr");
                body.AddMarkupContent(47, "<td>Date</td>");
                body.OpenElement(48, "td");
                // The date is taken from the image's PointTime, not the sidewalk record.
                body.AddContent(49, TypeUtils.MonthAndYear(SidewalkFeatureImage.PointTime));
                body.CloseElement();
                body.CloseElement();

                body.CloseElement();
                body.CloseElement();

                // Closes the feature-summary, card-body, card and flex-grow divs, innermost first.
                body.CloseElement();
                body.CloseElement();
                body.CloseElement();
                body.CloseElement();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// The mouse event is unused. Only the flag picks the direction.
        /// </summary>
        private void OnNextSidewalk(MouseEventArgs e) => NavigateToAdjacentSidewalk(true);

        private void OnPriorSidewalk(MouseEventArgs e) => NavigateToAdjacentSidewalk(false);

        /// <summary>
        /// The handlers return void, so this async void work isn't awaited by the event callback,
        /// and the method calls StateHasChanged itself at the end. If no neighbour is returned, a
        /// route-extent message appears and the current sidewalk, image and selection are kept.
        /// </summary>
        private async void NavigateToAdjacentSidewalk(bool next)
        {
            var result = await NavigateToAdjacentFeature(next, Sidewalk);
            if (result is null)
            {
                ShowRouteExtentMessage("Sidewalk", next);
                return;
            }
            Sidewalk = result;
            SidewalkId = Sidewalk.SidewalkId;

            //Try to download the image
            var imageResult = await Repo.GetSidewalkFeatureImage(SidewalkId, AppState.SelectedSegment.Sri);
            // A null image here makes the next render empty.
            SidewalkFeatureImage = imageResult.GetSuccessfulReturnValueOrDefault();
            AppState.SelectedFeatureImage = SidewalkFeatureImage;

            //Try to set the selected feature
            var featureType = FeatureUtils.FeatureTypeNameMap.Single(v1 => v1.Value == "Sidewalk").Key;
            AppState.SelectedFeatureDetail = new() { FeatureDetailId = Sidewalk.SidewalkId, Type = featureType };
            StateHasChanged();
        }

        /// <summary>
        /// Each override forwards the segment and the current record straight to the matching
        /// sidewalk query.
        /// </summary>
        protected override async Task<IRepositoryResponse<SidewalkDto>> GetNext(SLDSegmentDto segment, SidewalkDto dto) =>
            await Repo.GetNextSidewalk(segment, dto);

        protected override async Task<IRepositoryResponse<SidewalkDto>> GetPrior(SLDSegmentDto segment, SidewalkDto dto) =>
            await Repo.GetPriorSidewalk(segment, dto);

        protected override async Task<IRepositoryResponse<SidewalkDto>> GetFirst(SLDSegmentDto segment, SidewalkDto dto) =>
            await Repo.GetFirstSidewalk(segment, dto);

        protected override async Task<IRepositoryResponse<SidewalkDto>> GetLast(SLDSegmentDto segment, SidewalkDto dto) =>
            await Repo.GetLastSidewalk(segment, dto);

        /// <summary>
        /// Awaits the sidewalk lookup and then the image lookup on every parameter set. The image
        /// request is keyed by SidewalkId, so it is made even if the sidewalk lookup failed. Only
        /// the image is written to application state here.
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            var apiResult = await Repo.GetSidewalk(AppState.SelectedSegment, SidewalkId);
            Sidewalk = apiResult.GetSuccessfulReturnValueOrDefault();

            var imageResult = await Repo.GetSidewalkFeatureImage(SidewalkId, AppState.SelectedSegment.Sri);
            SidewalkFeatureImage = imageResult.GetSuccessfulReturnValueOrDefault();

            AppState.SelectedFeatureImage = SidewalkFeatureImage;
        }

        public void Dispose()
        {
        }
    }
}
