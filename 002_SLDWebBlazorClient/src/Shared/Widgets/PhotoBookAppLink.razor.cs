/*
 * Renders a link that opens the Photo Book app in a new tab, aimed at the selected road and a
 * short milepost window starting at the selected segment. The href is rebuilt on every render from
 * the server state, navigation manager and application state. The road and segment change events
 * trigger those renders; the handlers are attached in OnInitialized and removed in Dispose.
 */
using SLDWebBlazor.Client.Services;
using SLDWebBlazor.Client.Utils;
using System;
using System.Threading.Tasks;

using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace SLDWebBlazor.Client.Shared.Widgets
{
    public class PhotoBookAppLink : ComponentBase, IDisposable
    {
        [Inject]
        IServerState ServerState { get; set; } = null;
        [Inject]
        NavigationManager NavMgr { get; set; } = null;
        [Inject]
        IApplicationState AppState { get; set; } = null;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "a");
            builder.AddAttribute(1, "href", Href);
            builder.AddAttribute(2, "target", "_blank");
            builder.AddAttribute(3, "class", "app-button");
            builder.AddAttribute(4, "title", "Open the Photo Book app");
            builder.AddContent(5, "Photo Book");
            builder.CloseElement();
        }

        private string Href
        {
            get
            {
                // The window length added to the segment start is 0.02 when the server diagnostics
                // report DEBUG and 0.25 otherwise; missing diagnostics count as not debug.
                decimal photoBookWindow = (ServerState.Diagnostics?.DEBUG ?? false) ? 0.02m : 0.25m;
                string photoBookURL = Utils.LinkUtils.GetAppBaseUri(Utils.LinkUtils.SldApp.PhotoBook, ServerState, NavMgr);
                
                if (AppState.SelectedRoad != null)
                {
                    // A null or empty Sri leaves the URL unchanged, because Path.Combine skips
                    // empty parts.
                    photoBookURL = System.IO.Path.Combine(photoBookURL, AppState.SelectedRoad.Sri ?? "");
                }

                if (AppState.SelectedSegment != null)
                {
                    // With MpStart 1.5 and the normal window, this appends "1.500/1.750"; n3
                    // follows the current culture's number format. This runs even when no road is
                    // selected.
                    photoBookURL = System.IO.Path.Combine(photoBookURL, $"{AppState.SelectedSegment.MpStart:n3}/{AppState.SelectedSegment.MpStart + photoBookWindow:n3}");
                }

                return photoBookURL;
            }
        }

        protected override async Task OnInitializedAsync()
        {
            await ServerState.Initialized;
        }

        protected override void OnInitialized()
        {
            AppState.SelectedRoadChanged += OnSelectionChanged;
            AppState.SelectedSegmentChanged += OnSelectionChanged;
        }

        private void OnSelectionChanged(object sender, EventArgs e)
        {
            StateHasChanged();
        }

        public void Dispose()
        {
            AppState.SelectedRoadChanged -= OnSelectionChanged;
            AppState.SelectedSegmentChanged -= OnSelectionChanged;
        }
    }
}
