using Microsoft.AspNetCore.Components;
using SLDWebBlazor.Client.Services;

namespace SLDWebBlazor.Client.Pages
{
    [Route("/PdfViewer")]
    public class PdfViewer : ComponentBase
    {
        [Inject]
        private IJsMethods Js { get; set; }

        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
        }

        /// <summary>
        /// Renders nothing. Visiting this route only opens the print modal.
        /// </summary>
        protected override void OnInitialized()
        {
            Js.Bootstrap.ShowModal("#modalSheetViewerToolbarPrint", true);
            base.OnInitialized();
        }
    }
}
