/*
 * Shows one noise barrier's details beside its feature image, and lets the user step to the prior
 * or next barrier on the selected segment. OnParametersSetAsync loads the barrier and its image
 * for NoisewallId and the segment held in application state. BuildRenderTree then passes the image
 * to FeatureImageViewer, with a summary card as its child content. The viewer's prior and next
 * buttons call NavigateToAdjacentNoisewall, which gets the adjacent record through the base class,
 * reloads the image and publishes the new image and feature selection to application state. The
 * four Get overrides give the base class the repository's noisewall queries.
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
    public class NoisewallViewer : FeatureViewerBase<NoisewallDto>, IDisposable
    {
        /// <summary>
        /// Id of the barrier to show. OnParametersSetAsync reads it, and navigation overwrites it
        /// so it matches the displayed record.
        /// </summary>
        [Parameter]
        public int NoisewallId { get; set; }

        /// <summary>
        /// Null until a lookup succeeds.
        /// </summary>
        private NoisewallDto? Noisewall { get; set; }
        [Inject] private IRepository Repo { get; set; } = null!;
        [Inject] private IUserConfig UserConfig { get; set; } = null!;
        [Inject] private IJsMethods Js { get; set; } = null!;
        private NoisewallFeatureImageDto? NoisewallFeatureImage { get; set; }
        /// <summary>
        /// Shared state: it supplies the selected segment and its Sri for every lookup, and it
        /// receives the selected image and feature detail.
        /// </summary>
        [Inject] private IApplicationState AppState { get; set; } = null!;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Both records are required, so a failed barrier or image lookup leaves the component
            // empty rather than half drawn. Blazor can also render while OnParametersSetAsync is
            // still awaiting, and this guard keeps that render empty.
            if (Noisewall is null || NoisewallFeatureImage is null)
                return;

            // Sequence numbers are fixed literals so Blazor's diff can match frames across
            // renders. The child-content lambda carries on the same numbering.
            builder.OpenComponent<FeatureImageViewer>(0);
            builder.AddAttribute(1, "OnPriorFeature", EventCallback.Factory.Create<MouseEventArgs>(this, OnPriorNoisewall));
            builder.AddAttribute(2, "OnNextFeature", EventCallback.Factory.Create<MouseEventArgs>(this, OnNextNoisewall));
            builder.AddAttribute(3, "SelectedFeature", NoisewallFeatureImage);
            builder.AddAttribute(4, "Title", "Noise Barrier");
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
                body.AddContent(21, Noisewall.ParentSri);
                body.CloseElement();
                body.CloseElement();

                body.OpenElement(22, "tr");
                body.AddMarkupContent(23, "<td>Milepost Start</td>");
                body.OpenElement(24, "td");
                // Start is the smaller parent milepost and End (below) is the larger, so a
                // reversed range still reads low to high, and a missing value counts as 0. For
                // example, start 5.2 and end 3.1 show 3.1 then 5.2, and start 5.2 with a null end
                // shows 0 then 5.2.
                body.AddContent(25, Math.Min(Noisewall.ParentMpStart ?? 0, Noisewall.ParentMpEnd ?? 0));
                body.CloseElement();
                body.CloseElement();

                body.OpenElement(26, "tr");
                body.AddMarkupContent(27, "<td>Milepost End</td>");
                body.OpenElement(28, "td");
                body.AddContent(29, Math.Max(Noisewall.ParentMpStart ?? 0, Noisewall.ParentMpEnd ?? 0));
                body.CloseElement();
                body.CloseElement();

                // The helper returns a MarkupString, which this AddContent overload adds as
                // markup, so the row is parsed as a table row.
                body.AddContent(30, Noisewall.LatLongTableRowHtml());

                // Closes the tbody and then the first table.
                body.CloseElement();
                body.CloseElement();

                body.OpenElement(31, "table");
                body.AddAttribute(32, "class", "table table-sm table-borderless");
                body.OpenElement(33, "tbody");

                body.OpenElement(34, "tr");
                body.AddMarkupContent(35, "<td>Location</td>");
                body.OpenElement(36, "td");
                body.AddContent(37, Noisewall.LocationDesc);
                body.CloseElement();
                body.CloseElement();

                body.OpenElement(38, "tr");
                body.AddMarkupContent(39, "<td>Type</td>");
                body.OpenElement(40, "td");
                body.AddContent(41, Noisewall.Type);
                body.CloseElement();
                body.CloseElement();

                body.OpenElement(42, "tr");
                body.AddMarkupContent(43, "<td>Grafitti</td>");
                body.OpenElement(44, "td");
                body.AddContent(45, Noisewall.Grafitti);
                body.CloseElement();
                body.CloseElement();

                body.OpenElement(46, "tr");
                body.AddMarkupContent(47, "<td>Date</td>");
                body.OpenElement(48, "td");
                // The date comes from the image's PointTime, not from the barrier record.
                body.AddContent(49, TypeUtils.MonthAndYear(NoisewallFeatureImage.PointTime));
                body.CloseElement();
                body.CloseElement();

                body.CloseElement();
                body.CloseElement();

                // Closes, in order, the feature-summary div, the card-body div, the card div and
                // the flex-grow wrapper.
                body.CloseElement();
                body.CloseElement();
                body.CloseElement();
                body.CloseElement();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Both handlers ignore the mouse event. Only the direction flag chooses the neighbour.
        /// </summary>
        private void OnNextNoisewall(MouseEventArgs e) => NavigateToAdjacentNoisewall(true);

        private void OnPriorNoisewall(MouseEventArgs e) => NavigateToAdjacentNoisewall(false);

        /// <summary>
        /// Async void because the void handlers can't return a task, so the event callback doesn't
        /// await this work. For that reason the method calls StateHasChanged itself once the new
        /// data is set. When no neighbour comes back, a route-extent message is shown and the
        /// barrier, image and selection stay as they were.
        /// </summary>
        private async void NavigateToAdjacentNoisewall(bool next)
        {
            var result = await NavigateToAdjacentFeature(next, Noisewall);
            if (result is null)
            {
                ShowRouteExtentMessage("Noise Barrier", next);
                return;
            }
            Noisewall = result;
            NoisewallId = Noisewall.NoisewallId;

            //Try to download the image
            var imageResult = await Repo.GetNoisewallFeatureImage(NoisewallId, AppState.SelectedSegment.Sri);
            // If this yields null, the next render is empty.
            NoisewallFeatureImage = imageResult.GetSuccessfulReturnValueOrDefault();
            AppState.SelectedFeatureImage = NoisewallFeatureImage;

            //Try to set the selected feature
            var featureType = FeatureUtils.FeatureTypeNameMap.Single(v1 => v1.Value == "Noisewall").Key;
            AppState.SelectedFeatureDetail = new(){ FeatureDetailId= Noisewall.NoisewallId, Type = featureType };
            StateHasChanged();
        }

        /// <summary>
        /// These overrides only forward the segment and the current record to the repository's
        /// matching noisewall query.
        /// </summary>
        protected override async Task<IRepositoryResponse<NoisewallDto>> GetNext(SLDSegmentDto segment, NoisewallDto dto) =>
            await Repo.GetNextNoisewall(segment, dto);

        protected override async Task<IRepositoryResponse<NoisewallDto>> GetPrior(SLDSegmentDto segment, NoisewallDto dto) =>
            await Repo.GetPriorNoisewall(segment, dto);

        protected override async Task<IRepositoryResponse<NoisewallDto>> GetFirst(SLDSegmentDto segment, NoisewallDto dto) =>
            await Repo.GetFirstNoisewall(segment, dto);

        protected override async Task<IRepositoryResponse<NoisewallDto>> GetLast(SLDSegmentDto segment, NoisewallDto dto) =>
            await Repo.GetLastNoisewall(segment, dto);

        /// <summary>
        /// Runs on every parameter set and awaits the two lookups one after the other. The image
        /// request uses NoisewallId, not the loaded record, so it runs even when the barrier lookup
        /// failed. Only the image is published to application state here.
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            var apiResult = await Repo.GetNoisewall(AppState.SelectedSegment, NoisewallId);
            Noisewall = apiResult.GetSuccessfulReturnValueOrDefault();

            var imageResult = await Repo.GetNoisewallFeatureImage(NoisewallId, AppState.SelectedSegment.Sri);
            NoisewallFeatureImage = imageResult.GetSuccessfulReturnValueOrDefault();

            AppState.SelectedFeatureImage = NoisewallFeatureImage;
        }

        public void Dispose()
        {
        }
    }
}
