/*
 * Loads one sign mount of the selected segment and its sign photos, puts the first photo into the
 * shared SelectedFeatureImage and reads the selected sign back from there. The prior and next
 * handlers use the base class's navigation with the repository queries given by the four
 * overrides. They then reload the photos and publish the new mount as the selected feature detail.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using SLDWebBlazor.Client.Services;
using SLDWebBlazor.Shared.Dtos;
using SLDWebBlazor.Shared.Utils;

namespace SLDWebBlazor.Client.Shared.FeatureViewer
{
    /// <summary>
    /// Shows one sign mount with a grid row per sign on it; the selected row's photo is shown.
    /// </summary>
    public partial class SignViewer : FeatureViewerBase<SignMountDto>, IDisposable
    {
        [Inject]
        private IRepository Repo { get; set; }
        [Inject]
        private IApplicationState AppState { get; set; }

        [Parameter]
        public int SignMountId { get; set; }

        private SignMountDto SignMount { get; set; }
        private IEnumerable<SignFeatureImageDto> SignFeatureImages { get; set; }
        /// <summary>
        /// Any selected image that is not a SignFeatureImageDto gives null here.
        /// </summary>
        private SignFeatureImageDto SelectedSign => AppState.SelectedFeatureImage as SignFeatureImageDto;

        private void OnNextSignMount(MouseEventArgs e) { NavigateToAdjacentSignMount(true); }
        private void OnPriorSignMount(MouseEventArgs e) { NavigateToAdjacentSignMount(false); }

        /// <summary>
        /// Async void so the click handlers can call it; StateHasChanged re-renders after the loads.
        /// </summary>
        private async void NavigateToAdjacentSignMount(bool next)
        {
            var signMount = await NavigateToAdjacentFeature(next, SignMount);
            // On null, the current mount and its photos stay as they are.
            if (signMount == null)
            {
                ShowRouteExtentMessage("Sign", next);
                return;
            }
            SignMount = signMount;
            // SignMountId must change before LoadSigns, which queries by it; otherwise the old
            // mount's photos would load again.
            SignMountId = SignMount.SignMountId;
            await LoadSigns();
            // Single throws unless exactly one map entry has the value Sign.
            var featureTypeKey = FeatureUtils.FeatureTypeNameMap.Single(pair => pair.Value == "Sign").Key;
            AppState.SelectedFeatureDetail = new FeatureDetailDto { FeatureDetailId = SignMount.SignMountId, Type = featureTypeKey };
            StateHasChanged();
        }

        private async Task LoadSigns()
        {
            // AppState.SelectedSegment must be set; a null segment throws here.
            var repoImages = await Repo.GetSignFeatureImages(SignMountId, AppState.SelectedSegment.Sri);
            SignFeatureImages = repoImages.GetSuccessfulReturnValueOrDefault();
            // A failed query leaves SignFeatureImages as the response's default value; when that
            // is null, the selected image becomes null as well.
            AppState.SelectedFeatureImage = SignFeatureImages?.FirstOrDefault();
        }

        protected override async Task<IRepositoryResponse<SignMountDto>> GetNext(SLDSegmentDto segment, SignMountDto dto) { return await Repo.GetNextSignMount(segment, dto); }
        protected override async Task<IRepositoryResponse<SignMountDto>> GetPrior(SLDSegmentDto segment, SignMountDto dto) { return await Repo.GetPriorSignMount(segment, dto); }
        protected override async Task<IRepositoryResponse<SignMountDto>> GetFirst(SLDSegmentDto segment, SignMountDto dto) { return await Repo.GetFirstSignMount(segment, dto); }
        protected override async Task<IRepositoryResponse<SignMountDto>> GetLast(SLDSegmentDto segment, SignMountDto dto) { return await Repo.GetLastSignMount(segment, dto); }

        /// <summary>
        /// Runs before the first render and again each time parameters are set, fetching the mount
        /// for the current SignMountId and then its photos.
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            var repoSignMount = await Repo.GetSignMount(AppState.SelectedSegment, SignMountId);
            SignMount = repoSignMount.GetSuccessfulReturnValueOrDefault();
            await LoadSigns();
        }

        public void Dispose() { }
    }
}
