/*
 * Renders a small light Bootstrap button with a times icon that forwards clicks to OnClick; its
 * tooltip, colour and font size come from parameters.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace SLDWebBlazor.Client.Shared.Widgets
{
    public partial class ToolbarCloseButton : ComponentBase
    {
        [Parameter] public Action<MouseEventArgs> OnClick { get; set; }
        [Parameter] public string Title { get; set; } = "Close";
        [Parameter] public string Color { get; set; } = "transparent";
        [Parameter] public string FontSize { get; set; } = ".5rem";

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "button");
            builder.AddAttribute(1, "type", "button");
            builder.AddAttribute(2, "class", "btn btn-sm btn-light");
            builder.AddAttribute(3, "title", Title);
            // Color sets both the background and the border, so the default transparent hides the
            // button frame. margin-left:auto pushes the button to the far end of a flex row.
            builder.AddAttribute(4, "style", "margin-left:auto; background-color:" + Color + "; border-color:" + Color
                + "; font-size:" + FontSize + ";");
            builder.AddAttribute(5, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnClick));
            builder.AddMarkupContent(6, "<i class=\"fas fa-times\"></i>");
            builder.CloseElement();
        }
    }
}
