/*
 * Base for components that step through features of type T along a route, one segment at a time.
 * Subclasses supply four repository lookups. NavigateToAdjacentFeature tries the next or prior
 * feature within the selected segment; when there is none, it searches the following or preceding
 * segments and announces the segment change. The class also shows the start-of-route or
 * end-of-route message box and resizes the summary columns through JavaScript after each render.
 */
using Microsoft.AspNetCore.Components;
using System;
using System.Linq;
using System.Threading.Tasks;
using SLDWebBlazor.Client.Services;
using SLDWebBlazor.Shared.Dtos;

namespace SLDWebBlazor.Client.Shared.FeatureViewer
{
    public abstract class FeatureViewerBase<T> : ComponentBase where T : IFeatureDto
    {
        [Inject] private IApplicationState AppState { get; set; }
        [Inject] private IJsMethods Js { get; set; }

        protected abstract Task<IRepositoryResponse<T>> GetNext(SLDSegmentDto segment, T dto);
        protected abstract Task<IRepositoryResponse<T>> GetPrior(SLDSegmentDto segment, T dto);
        protected abstract Task<IRepositoryResponse<T>> GetFirst(SLDSegmentDto segment, T dto);
        protected abstract Task<IRepositoryResponse<T>> GetLast(SLDSegmentDto segment, T dto);

        /// <summary>
        /// Returns the adjacent feature, or default when none exists further along. Example: with
        /// Segments A, B, C and B selected, going next searches C only and going prior searches A
        /// only. The first segment that yields a feature wins, and NavigateToNewSegment is raised
        /// for it before the feature is returned.
        /// </summary>
        protected async Task<T> NavigateToAdjacentFeature(bool next, T currentFeature)
        {
            T feature;
            IRepositoryResponse<T> result;
            if (next)
                result = await GetNext(AppState.SelectedSegment, currentFeature);
            else
                result = await GetPrior(AppState.SelectedSegment, currentFeature);
            feature = result.GetSuccessfulReturnValueOrDefault();
            if (feature == null)
            {
                // The current segment is located by reference; if it is absent from Segments (or
                // Segments is not loaded, as on the feature page), the sequence is empty and the
                // method returns default.
                var segments = AppState.Segments ?? Enumerable.Empty<SLDSegmentDto>();
                var segmentEnumerable = next
                    ? segments.SkipWhile(item => item != AppState.SelectedSegment).Skip(1)
                    : segments.Reverse().SkipWhile(item => item != AppState.SelectedSegment).Skip(1);
                // The selected segment is already the last one going forward, or the first going
                // back, so there is nothing left to search.
                if (!segmentEnumerable.Any()) return default;
                SLDSegmentDto newSegment = null;
                foreach (var segment in segmentEnumerable)
                {
                    if (next)
                        result = await GetFirst(segment, currentFeature);
                    else
                        result = await GetLast(segment, currentFeature);

                    feature = result.GetSuccessfulReturnValueOrDefault();
                    if (feature != null)
                    {
                        newSegment = segment;
                        break;
                    }
                }

                if (feature == null)
                    return default;
                AppState.RaiseNavigateToNewSegment(this, new(newSegment));
            }

            return feature;
        }

        protected void ShowRouteExtentMessage(string featureName, bool endOfRoute)
        {
            // For example, endOfRoute true without a filter gives the title "End of Route"; while
            // filtering, the title says "Filter" and the text says "filtered route".
            var msgTitle = $"{(endOfRoute ? "End" : "Start")} of {(AppState.Filter.IsFiltering ? "Filter" : "Route")}";
            var msgText =
                $"There are no more {featureName} features on this {(AppState.Filter.IsFiltering ? "filtered " : "")}route.";
            Js.Bootstrap.ShowMessageBox(msgTitle, msgText);
        }

        protected override void OnAfterRender(bool firstRender)
        {
            // Runs after every render, not only the first, so the column widths follow content
            // changes.
            Js.Site.ResizeFeatureViewerSummaryColumns();
        }
    }
}
