/*
 * Shown at /ClearServerCache or /ClearCache, the page displays a "Refreshing..." heading while
 * initialization awaits the repository's server-cache clear, then navigates away.
 */
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace SLDWebBlazor.Client.Pages
{
    [Route("/ClearServerCache")]
    [Route("/ClearCache")]
    public class ClearServerCache : ComponentBase
    {
        [Inject]
        private NavigationManager NavMgr { get; set; }

        [Inject]
        private Services.IRepository Repo { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.AddMarkupContent(0, "<h1 style=\"text-align:center;\">Refreshing...</h1>");
        }

        protected override async Task OnInitializedAsync()
        {
            await Repo.ClearServerCache();
            // An empty relative URI resolves to the app's base address, which matches Index's "/"
            // route.
            NavMgr.NavigateTo("");
        }
    }
}
