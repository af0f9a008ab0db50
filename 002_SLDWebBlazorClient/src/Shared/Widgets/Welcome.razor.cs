/*
 * Shows a static welcome splash: a faded map image filling the parent, with a card over it asking
 * the user to pick a category, route and segment from the list on the left.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace SLDWebBlazor.Client.Shared.Widgets
{
    public partial class Welcome : ComponentBase
    {
        /// <summary>
        /// z-index:-1 keeps the image layer behind page content. The card is fixed 250px from the
        /// left and 200px from the top of the viewport.
        /// </summary>
        private const string SplashMarkup =
            "<div id=\"splashscreen\" style=\"position:absolute; top:0; left:0; height:100%; width:100%; z-index:-1;\">"
            + "<img src=\"assets/njmap.gif\" style=\"object-position:center; object-fit:cover; opacity:.25; height:100%; width:100%;\">\r\n    "
            + "<div style=\"justify-content: center; position: fixed; left: 250px; top: 200px; display: flex; z-index: 9999;\">"
            + "<div class=\"card\">"
            + "<h4 class=\"card-header\" style=\"color:white; background-color:#2E2673;\">Welcome to the CYTARIO<br>Web Straight Line Diagram Viewer</h4>\r\n            "
            + "<div class=\"card-body\" style=\"display:flex; flex-direction:row; align-items:center;\">"
            + "<i class=\"fas fa-caret-left\" style=\"color:#EA172A; font-size:50px; padding-right:10px;\"></i>\r\n                "
            + "<h5 class=\"card-text\">\r\n                    To begin, please select a Category, Route, and Segment<br>from the list on the left.\r\n                </h5>"
            + "</div></div></div></div>";

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The whole markup goes in as one frame, so the renderer never diffs inside it.
            builder.AddMarkupContent(0, SplashMarkup);
        }
    }
}
