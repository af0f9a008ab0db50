/*
 * Displays one island of the segment selected in shared application state and lets the user step
 * to the neighbouring island. When parameters are set, it loads the island and its feature image
 * by IslandId. The step buttons ask the generic base navigation for the adjacent island. On
 * success they reload the image and publish both the image and a feature detail to shared state.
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
    public partial class IslandViewer : FeatureViewerBase<IslandDto>, IDisposable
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
        /// Set by the parent, and overwritten after each step so it keeps matching the island
        /// shown.
        /// </summary>
        [Parameter]
        public int IslandId { get; set; }

        private IslandDto Island { get; set; }
        private IslandFeatureImageDto IslandFeatureImage { get; set; }
        private void OnNextIsland(MouseEventArgs e) { NavigateToAdjacentIsland(true); }
        private void OnPriorIsland(MouseEventArgs e) { NavigateToAdjacentIsland(false); }
        private async void NavigateToAdjacentIsland(bool next)
        {
            var island = await NavigateToAdjacentFeature(next, Island);
            // Null means no island lies that way, so nothing changes except the route-extent
            // message.
            if (island == null)
            {
                ShowRouteExtentMessage("Island", next);
                return;
            }
            Island = island;
            IslandId = Island.IslandId;
            var repoImage = await Repo.GetIslandFeatureImage(IslandId, AppState.SelectedSegment.Sri);
            IslandFeatureImage = repoImage.GetSuccessfulReturnValueOrDefault();
            AppState.SelectedFeatureImage = IslandFeatureImage;
            // Single throws unless exactly one map entry is named Island.
            var featureTypeKey = FeatureUtils.FeatureTypeNameMap.Single(pair => pair.Value == "Island").Key;
            AppState.SelectedFeatureDetail = new FeatureDetailDto { FeatureDetailId = Island.IslandId, Type = featureTypeKey };
            // The framework does not await this void method, so a re-render is requested once the
            // awaits finish.
            StateHasChanged();
        }


        /// <summary>
        /// The base navigation uses these four queries with the selected segment and the current
        /// island.
        /// </summary>
        protected override async Task<IRepositoryResponse<IslandDto>> GetNext(SLDSegmentDto segment, IslandDto dto) { return await Repo.GetNextIsland(segment, dto); }
        protected override async Task<IRepositoryResponse<IslandDto>> GetPrior(SLDSegmentDto segment, IslandDto dto) { return await Repo.GetPriorIsland(segment, dto); }
        protected override async Task<IRepositoryResponse<IslandDto>> GetFirst(SLDSegmentDto segment, IslandDto dto) { return await Repo.GetFirstIsland(segment, dto); }
        protected override async Task<IRepositoryResponse<IslandDto>> GetLast(SLDSegmentDto segment, IslandDto dto) { return await Repo.GetLastIsland(segment, dto); }
        protected override async Task OnParametersSetAsync()
        {
            // Both loads read AppState.SelectedSegment, so a segment must be selected before
            // parameters arrive.
            var repoIsland = await Repo.GetIsland(AppState.SelectedSegment, IslandId);
            Island = repoIsland.GetSuccessfulReturnValueOrDefault();
            var repoImage = await Repo.GetIslandFeatureImage(IslandId, AppState.SelectedSegment.Sri);
            IslandFeatureImage = repoImage.GetSuccessfulReturnValueOrDefault();
            AppState.SelectedFeatureImage = IslandFeatureImage;
        }

        public void Dispose() { }
    }
}
