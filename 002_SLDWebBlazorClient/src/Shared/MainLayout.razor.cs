/*
 * Lays out the page as a grid with the header, two sidebars, the routed body in #mainContent and
 * the footer. Each time parameters are set it hands JavaScript a .NET reference to AppState
 * without awaiting the call. On initialization it checks database access in the background and
 * shows a message box only when the repository reports the database as not accessible.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using SLDWebBlazor.Client.Services;

namespace SLDWebBlazor.Client.Shared;

public class MainLayout : LayoutComponentBase
{
    [Inject] IUserConfig UserConfig { get; set; }
    [Inject] private IJsMethods Js { get; set; }
    [Inject] private IApplicationState AppState { get; set; }
    [Inject] private IRepository Repo { get; set; }

    /// <summary>
    /// Created on first use by the ??= below and reused on each later parameter set.
    /// </summary>
    private DotNetObjectReference<IApplicationState> _appStateReference;
    
    protected override void OnParametersSet()
    {
        // This runs on every parameter set and is not awaited, so JS always receives the AppState
        // reference without the layout waiting for it. The one reference is handed on each time.
        _ = Js.Native.InvokeVoidAsync("SvgComponents.Map.setAppStateDotnetHelper", _appStateReference ??= DotNetObjectReference.Create(AppState));
        base.OnParametersSet();
    }

    /// <summary>
    /// CheckDatabase is async void, so OnInitialized returns at once and the layout renders while
    /// the check runs.
    /// </summary>
    protected override void OnInitialized()
    {
        CheckDatabase();
    }
    
    /// <summary>
    /// An accessible database returns early and shows nothing; only a false result shows the
    /// message box.
    /// </summary>
    private async void CheckDatabase()
    {
        if (await Repo.IsDatabaseAccessible())
            return;
        
        Js.Bootstrap.ShowMessageBox(
            "Sorry, something went wrong",
            "We can't access the database right now, please try again later.",
            null, true, "https://www.transportation.example/");
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "grid");

        builder.OpenElement(2, "header");
        builder.OpenComponent<HeaderLayout>(3);
        builder.CloseComponent();
        builder.CloseElement();
        builder.AddMarkupContent(4, "\r\n\r\n        ");
        builder.AddMarkupContent(5, "<aside class=\"sidebar-left\">\r\n            Left Sidebar\r\n        </aside>\r\n\r\n        ");

        builder.OpenElement(6, "article");
        builder.AddAttribute(7, "id", "mainContent");
        // Routed page content goes inside the article, between the two sidebars.
        builder.AddContent(8, Body);
        builder.CloseElement();
        builder.AddMarkupContent(9, "\r\n\r\n        ");
        builder.AddMarkupContent(10, "<aside class=\"sidebar-right\">\r\n            Right Sidebar\r\n        </aside>\r\n\r\n        ");

        builder.OpenElement(11, "footer");
        builder.OpenComponent<FooterLayout>(12);
        builder.CloseComponent();
        builder.CloseElement();

        builder.CloseElement();
    }
}
