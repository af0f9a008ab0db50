/*
 * Renders the feature selector's toolbar. A left group of Defaults and Clear buttons calls the
 * parent's callbacks, and a close button on the right hides the selector by writing the shared
 * application state.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using SLDWebBlazor.Client.Services;
using SLDWebBlazor.Client.Shared.Widgets;

namespace SLDWebBlazor.Client.Shared.FeatureOptions;

/// <summary>
/// Defaults, Clear and close buttons of the feature selector.
/// </summary>
public class FeatureOptionToolbar : ComponentBase
{
    [Inject]
    private IApplicationState AppState { get; set; } = null!;

    [Parameter] public Action SetDefaults { get; set; }
    [Parameter] public Action Clear { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // The sequence numbers are fixed literals because Blazor's diff matches elements by them,
        // so each must stay unique and unchanged when elements are added.
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "style", "display:flex; justify-content:space-between; width:100%;");
        builder.OpenElement(2, "div");
        builder.OpenElement(3, "button");
        builder.AddAttribute(4, "type", "button");
        builder.AddAttribute(5, "class", "btn btn-sm btn-light toolbar-item");
        // If no SetDefaults is passed, the click does nothing, because ?. skips a null Action.
        builder.AddAttribute(6, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SetDefaults?.Invoke()));
        builder.AddContent(7, "Defaults");
        builder.CloseElement();
        builder.OpenElement(8, "button");
        builder.AddAttribute(9, "type", "button");
        builder.AddAttribute(10, "class", "btn btn-sm btn-light toolbar-item");
        builder.AddAttribute(11, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Clear?.Invoke()));
        builder.AddContent(12, "Clear");
        builder.CloseElement();
        builder.CloseElement();
        builder.OpenComponent<ToolbarCloseButton>(13);
        // Setting FeatureSelectorVisible to false, instead of calling a parameter, lets every
        // FeatureSelectorVisibilityChanged subscriber hear of the close; if the selector is
        // already hidden, nothing fires.
        builder.AddAttribute(14, "OnClick", new Action<MouseEventArgs>(e => AppState.FeatureSelectorVisible = false));
        builder.CloseComponent();
        builder.CloseElement();
    }
}
