/*
 * Renders one centered table cell holding a check icon when Value is true, and an empty cell when
 * Value is false or null.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace SLDWebBlazor.Client.Shared.Widgets;

public class CheckOrBlank : ComponentBase
{
    [Parameter]
    public bool? Value { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "td");
        builder.AddAttribute(1, "style", "text-align:center; vertical-align:middle; font-size:.5rem;");
        if (Value.GetValueOrDefault())
            builder.AddMarkupContent(2, "<i class=\"fas fa-check\"></i>");
        builder.CloseElement();
    }
}
