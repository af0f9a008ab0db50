/*
 * Renders a link that opens the Data Browser app in a new tab at its base address, with no road or
 * segment appended. Unlike PhotoBookAppLink, it subscribes to no selection events, and its Dispose
 * has nothing to release.
 */
using SLDWebBlazor.Client.Services;
using SLDWebBlazor.Client.Utils;
using System;
using System.Threading.Tasks;

using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace SLDWebBlazor.Client.Shared.Widgets
{
    public class QueryBuilderAppLink : ComponentBase, IDisposable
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
            builder.AddAttribute(4, "title", "Open the Data Browser app");
            builder.AddContent(5, "Data Browser");
            builder.CloseElement();
        }

        private string Href
        {
            get
            {
                return Utils.LinkUtils.GetAppBaseUri(Utils.LinkUtils.SldApp.DataBrowser, ServerState, NavMgr);
            }
        }

        /// <summary>
        /// Blazor renders again once this await completes, so the href is recomputed after the
        /// server state has finished initializing.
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
