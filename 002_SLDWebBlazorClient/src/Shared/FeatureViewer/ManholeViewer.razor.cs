/*
 * Shows a single manhole from the segment in shared application state, with buttons to move to the
 * next or prior manhole. OnParametersSetAsync fetches the manhole and its feature image for
 * ManholeId. A step goes through the base class's adjacent-feature navigation, which calls the
 * four manhole queries overridden here. A found manhole replaces the current one and refreshes the
 * image, and the image and a feature detail typed by the map key named Manhole are written to
 * shared state.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using SLDWebBlazor.Client.Services;
using SLDWebBlazor.Shared.Dtos;
using SLDWebBlazor.Shared.Utils;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace SLDWebBlazor.Client.Shared.FeatureViewer
{
    public partial class ManholeViewer : FeatureViewerBase<ManholeDto>, IDisposable
    {
        [Inject]
        private IRepository Repo { get; set; }
        [Inject]
        private IUserConfig UserConfig { get; set; }
        [Inject]
        private IJsMethods Js { get; set; }
        [Inject]
        private IApplicationState AppState { get; set; }

        /// <summary>
        /// Kept in step with the shown manhole whenever navigation moves to a neighbour.
        /// </summary>
        [Parameter]
        public int ManholeId { get; set; }

        private ManholeDto Manhole { get; set; }
        private ManholeFeatureImageDto ManholeFeatureImage { get; set; }
        private void OnNextManhole(MouseEventArgs e) { NavigateToAdjacentManhole(true); }
        private void OnPriorManhole(MouseEventArgs e) { NavigateToAdjacentManhole(false); }
        private async void NavigateToAdjacentManhole(bool next)
        {
            var manhole = await NavigateToAdjacentFeature(next, Manhole);
            // No neighbour in that direction: the current manhole, image and shared state are left
            // as they were.
            if (manhole == null)
            {
                ShowRouteExtentMessage("Manhole", next);
                return;
            }
            Manhole = manhole;
            ManholeId = Manhole.ManholeId;
            // The image lookup also needs the selected segment's Sri, not only the id.
            var repoImage = await Repo.GetManholeFeatureImage(ManholeId, AppState.SelectedSegment.Sri);
            ManholeFeatureImage = repoImage.GetSuccessfulReturnValueOrDefault();
            AppState.SelectedFeatureImage = ManholeFeatureImage;
            // Throws if the map holds no entry, or several entries, with the value Manhole.
            var featureTypeKey = FeatureUtils.FeatureTypeNameMap.Single(pair => pair.Value == "Manhole").Key;
            AppState.SelectedFeatureDetail = new FeatureDetailDto { FeatureDetailId = Manhole.ManholeId, Type = featureTypeKey };
            // Needed because this async void handler finishes after the framework's own post-event
            // render.
            StateHasChanged();
        }

        protected override async Task<IRepositoryResponse<ManholeDto>> GetNext(SLDSegmentDto segment, ManholeDto dto) { return await Repo.GetNextManhole(segment, dto); }
        protected override async Task<IRepositoryResponse<ManholeDto>> GetPrior(SLDSegmentDto segment, ManholeDto dto) { return await Repo.GetPriorManhole(segment, dto); }
        protected override async Task<IRepositoryResponse<ManholeDto>> GetFirst(SLDSegmentDto segment, ManholeDto dto) { return await Repo.GetFirstManhole(segment, dto); }
        protected override async Task<IRepositoryResponse<ManholeDto>> GetLast(SLDSegmentDto segment, ManholeDto dto) { return await Repo.GetLastManhole(segment, dto); }
        protected override async Task OnParametersSetAsync()
        {
            // Throws if no segment is selected, since SelectedSegment.Sri is read a line later.
            var repoManhole = await Repo.GetManhole(AppState.SelectedSegment, ManholeId);
            Manhole = repoManhole.GetSuccessfulReturnValueOrDefault();
            var repoImage = await Repo.GetManholeFeatureImage(ManholeId, AppState.SelectedSegment.Sri);
            ManholeFeatureImage = repoImage.GetSuccessfulReturnValueOrDefault();
            AppState.SelectedFeatureImage = ManholeFeatureImage;
        }

        public void Dispose() { }
    }
}
