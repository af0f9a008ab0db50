/*
 * Renders a labelled on/off switch as a three-column CSS grid: a text label, then a left and a
 * right box whose fill and border colours show the state. The state is not stored here. It is read
 * from SwitchOnCondition on every render, and a click anywhere on the grid goes to OnClick.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace SLDWebBlazor.Client.Shared.Widgets
{
    public partial class SwitchButton : ComponentBase
    {
        [Parameter] public string Text { get; set; }
        [Parameter] public string SwitchOnColor { get; set; } = "cornflowerblue";
        [Parameter] public string SwitchOffColor { get; set; } = "lightgray";
        [Parameter] public string ButtonWidth { get; set; } = "20px";
        [Parameter] public string Width { get; set; } = "unset";
        [Parameter] public string BackgroundColor { get; set; } = "White";
        [Parameter] public Action<MouseEventArgs> OnClick { get; set; }
        /// <summary>
        /// Must be set before the first render. It is called four times per render, so it should
        /// give the same answer throughout one pass.
        /// </summary>
        [Parameter] public Func<bool> SwitchOnCondition { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // With the default ButtonWidth of 20px, the columns become "min-content 20px 20px".
            // The label takes only its own width, and each box is exactly ButtonWidth wide.
            string containerStyle = "display:grid; grid-template-columns:min-content " + ButtonWidth + " " + ButtonWidth
                + "; width:" + Width + "; height:18px; cursor:pointer;";

            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "style", containerStyle);
            // Passing this as the receiver makes the component re-render after the click, which
            // re-reads SwitchOnCondition so the boxes follow the new state.
            builder.AddAttribute(2, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnClick));

            builder.OpenElement(3, "span");
            builder.AddAttribute(4, "style", "grid-column:1; padding:0 5px 0 0; white-space:nowrap;");
            builder.AddContent(5, Text);
            builder.CloseElement();
            builder.AddMarkupContent(6, "\r\n    ");

            // When on, the left box is filled and both borders use SwitchOnColor. When off, the
            // right box is filled with SwitchOffColor and both borders use it.
            string leftBackground = SwitchOnCondition() ? SwitchOnColor : BackgroundColor;
            string leftBorder = SwitchOnCondition() ? SwitchOnColor : SwitchOffColor;
            builder.OpenElement(7, "div");
            builder.AddAttribute(8, "style", "grid-column:2; width:100%; border-top-left-radius:2px; border-bottom-left-radius:2px; background-color:"
                + leftBackground + "; border:1px solid " + leftBorder + ";");
            builder.CloseElement();
            builder.AddMarkupContent(9, "\r\n    ");

            string rightBackground = SwitchOnCondition() ? BackgroundColor : SwitchOffColor;
            string rightBorder = SwitchOnCondition() ? SwitchOnColor : SwitchOffColor;
            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "style", "grid-column:3; width:100%; border-top-right-radius:2px; border-bottom-right-radius:2px; background-color:"
                + rightBackground + "; border:1px solid " + rightBorder + ";");
            builder.CloseElement();

            builder.CloseElement();
        }
    }
}
