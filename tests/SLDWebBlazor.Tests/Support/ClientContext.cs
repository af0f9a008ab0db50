using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;

namespace SLDWebBlazor.Tests.Support;

/// <summary>
/// A bUnit context holding the client's services as Program.ConfigureServices joins them, with the
/// HttpClient pointed at the in-process stub server; bUnit's JS interop stands in for the browser.
/// </summary>
public class ClientContext : BunitContext
{
    public ClientContext(StubServer server)
    {
        JSInterop.Mode = JSRuntimeMode.Loose;
        Services.AddSingleton(server.CreateApiClient());
        Services.AddSingleton<NavigationManager, SheetViewerNavigationManager>();
        SLDWebBlazor.Client.Program.ConfigureServices(Services);
    }

    public T Get<T>() where T : notnull => Services.GetRequiredService<T>();

    public SheetViewerNavigationManager Navigation => (SheetViewerNavigationManager)Get<NavigationManager>();
}

/// <summary>
/// Navigation under the client's base address, /SheetViewer/, as the browser gives it.
/// </summary>
public sealed class SheetViewerNavigationManager : NavigationManager
{
    public SheetViewerNavigationManager() => Initialize("http://localhost/SheetViewer/", "http://localhost/SheetViewer/");

    protected override void NavigateToCore(string uri, NavigationOptions options)
    {
        Uri = ToAbsoluteUri(uri).ToString();
        NotifyLocationChanged(false);
    }
}
