/*
 * Renders no markup. On initialization it opens the sheet viewer toolbar's print modal through the
 * Bootstrap JS wrapper, so navigating to /PdfViewer shows that dialog.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using SLDWebBlazor.Client.Services;

namespace SLDWebBlazor.Client.Pages
{
    [Route("/PdfViewer")]
    public class PdfViewer : ComponentBase
    {
        [Inject]
        private IJsMethods Js { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
        }

        protected override void OnInitialized()
        {
            Js.Bootstrap.ShowModal("#modalSheetViewerToolbarPrint", true);
            base.OnInitialized();
        }
    }
}
