#nullable enable
using AngleSharp.Dom;
using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using SLDWebBlazor.Client.Services;
using Xunit;

namespace SLDWebBlazor.Tests.Support;

/// <summary>
/// A bUnit context holding the client's services as Program.ConfigureServices joins them, with the
/// HttpClient pointed at the in-process stub server; bUnit's JS interop stands in for the browser.
/// </summary>
public class ClientContext : BunitContext
{
    /// <param name="fails">Picks the requests that fail, by path and query.</param>
    public ClientContext(StubServer server, Func<string, bool>? fails = null)
    {
        JSInterop.Mode = JSRuntimeMode.Loose;
        // A ceiling for waits on a slow shared machine (bUnit's 1 s default is too tight there);
        // every wait ends as soon as its condition holds.
        DefaultWaitTimeout = TimeSpan.FromSeconds(10);
        Services.AddSingleton(server.CreateApiClient(fails));
        Services.AddSingleton<NavigationManager, SheetViewerNavigationManager>();
        SLDWebBlazor.Client.Program.ConfigureServices(Services);
    }

    public T Get<T>() where T : notnull => Services.GetRequiredService<T>();

    public SheetViewerNavigationManager Navigation => (SheetViewerNavigationManager)Get<NavigationManager>();

    /// <summary>The arguments of each call of the script function, in order.</summary>
    public IEnumerable<object?[]> Calls(string identifier) => JSInterop.Invocations[identifier].Select(i => i.Arguments.ToArray());

    /// <summary>Waits for the one element of the selector (with the given text), then clicks it.</summary>
    public static void Click<T>(IRenderedComponent<T> cut, string selector, string? text = null) where T : IComponent
    {
        IElement Element() => Assert.Single(cut.FindAll(selector), e => text == null || e.TextContent.Trim() == text);
        cut.WaitForAssertion(() => Element());
        // Found and clicked in one dispatcher turn, so no background render comes in between.
        cut.InvokeAsync(() => Element().Click()).Wait();
    }

    /// <summary>
    /// Waits for the next call of a script function answering T; for calls made after an await that
    /// no render follows, which WaitForAssertion would not see.
    /// </summary>
    public Func<object?[]> NextCall<T>(string identifier)
    {
        var call = new TaskCompletionSource<object?[]>(TaskCreationOptions.RunContinuationsAsynchronously);
        JSInterop.Setup<T>(identifier, i => call.TrySetResult(i.Arguments.ToArray()) || true).SetResult(default!);
        return () => call.Task.Wait(DefaultWaitTimeout) ? call.Task.Result : throw new TimeoutException(identifier);
    }

    /// <summary>
    /// The Index page opened by the deep link /{sri}/{mp}/{scale}, as the router passes it, once
    /// the sheet selector has selected the segment.
    /// </summary>
    public IRenderedComponent<SLDWebBlazor.Client.Pages.Index> RenderIndexAt(string sri, decimal mp, int scale)
    {
        Navigation.NavigateTo($"{sri}/{mp}/{scale}");
        var page = Render<SLDWebBlazor.Client.Pages.Index>(p => p.Add(x => x.Sri, sri).Add(x => x.MPStart, mp).Add(x => x.Scale, scale));
        page.WaitForAssertion(() => Assert.NotNull(Get<IApplicationState>().SelectedSegment));
        return page;
    }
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
