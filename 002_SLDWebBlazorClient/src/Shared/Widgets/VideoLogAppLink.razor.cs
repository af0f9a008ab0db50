/*
 * Renders a link that opens another app in a new tab. Its address is worked out from the server
 * state and the navigation manager each time the component renders.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using SLDWebBlazor.Client.Services;
using SLDWebBlazor.Client.Utils;

namespace SLDWebBlazor.Client.Shared.Widgets
{
    public partial class VideoLogAppLink : ComponentBase, IDisposable
    {
        [Inject] private IServerState ServerState { get; set; }
        [Inject] private NavigationManager NavMgr { get; set; }
        [Inject] private IApplicationState AppState { get; set; }

        private string Href => LinkUtils.GetAppBaseUri(LinkUtils.SldApp.VideoLog, ServerState, NavMgr);

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "a");
            builder.AddAttribute(1, "href", Href);
            builder.AddAttribute(2, "target", "_blank");
            builder.AddAttribute(3, "class", "app-button");
            builder.AddAttribute(4, "title", "Open the SLD Video Log app");
            builder.AddContent(5, "Video Log");
            builder.CloseElement();
        }

        /// <summary>
        /// Blazor renders once before this await finishes and again after it, so the href is
        /// rebuilt once the server state has loaded.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            await ServerState.Initialized;
        }

        public void Dispose()
        {
        }
    }
}
