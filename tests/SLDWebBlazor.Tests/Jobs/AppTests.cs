#nullable enable
using Bunit;
using Microsoft.Extensions.DependencyInjection;
using SLDWebBlazor.Client.Dtos;
using SLDWebBlazor.Client.Pages;
using SLDWebBlazor.Client.Services;
using SLDWebBlazor.Client.Shared;
using SLDWebBlazor.Server;
using SLDWebBlazor.Tests.Support;
using Xunit;
using static SLDWebBlazor.Tests.Support.ClientContext;

namespace SLDWebBlazor.Tests.Jobs;

/// <summary>
/// The header's Reports menu and sign-in, the clear-cache page, and the
/// footer's diagnostics.
/// </summary>
[Collection(nameof(StubServer))]
public class AppTests(StubServer server)
{
    /// <summary>
    /// The address navigation returns to after logout and after clearing the cache.
    /// </summary>
    private const string Home = "http://localhost/SheetViewer/";

    [Fact]
    public async Task Reports_menu_lists_the_counties_and_opens_their_mileage_reports()
    {
        using var ctx = new ClientContext(server);
        var header = ctx.Render<HeaderLayout>();
        // WaitForAssertion retries until the menu has loaded. The items must come in this order.
        header.WaitForAssertion(() => Assert.Equal(new[] { "Statewide Mileage", "Alder County", "Birch County", "Cedar County" },
            header.FindAll("a.dropdown-item").Select(a => a.TextContent)));

        // The format chosen applies to reports opened after the choice. Birch opens as Pdf, the
        // default, and Statewide opens as Excel because Excel was pressed in between.
        Click(header, "a.dropdown-item", "Birch County");
        // The format button is pressed through a mousedown event, and InvokeAsync runs it on the
        // renderer's dispatcher.
        await header.InvokeAsync(() => header.FindAll("button").Single(b => b.TextContent.Trim() == "Excel").MouseDown());
        Click(header, "a.dropdown-item", "Statewide Mileage");

        var opened = ctx.Calls("NativeMethods.windowOpen").ToList();
        Assert.Equal(new object?[] { "api/Report/CountyMileage/Birch?format=Pdf", "_blank" }, opened[0]);
        Assert.Equal(new object?[] { "api/Report/StatewideMileage?format=Excel", "_blank" }, opened[1]);
        // Requests the first opened URL from the stub server to check that it really serves a PDF.
        var report = await server.CreateApiClient().GetAsync((string)opened[0][0]!);
        Assert.Equal("application/pdf", report.EnsureSuccessStatusCode().Content.Headers.ContentType!.MediaType);
    }

    [Fact]
    public async Task Anonymous_users_get_the_login_link_and_a_signed_in_user_the_menu_with_logout()
    {
        using var ctx = new ClientContext(server);
        var state = ctx.Get<IApplicationState>();
        var header = ctx.Render<HeaderLayout>();
        // The counties show once the header has also asked the sign-in service for the user.
        header.WaitForAssertion(() => Assert.Contains("Alder County", header.Markup));
        Assert.Null(state.User);
        // The login link carries the home page address, percent-encoded, as its return URL.
        Assert.Equal("http://localhost/Secure/Dashboard/Login?url=http%3a%2f%2flocalhost%2fSheetViewer%2f",
            header.Find("a[title$=' Employee Login']").GetAttribute("href"));
        Assert.DoesNotContain("Logout", header.Markup);

        // Only a test can sign a user in: the sign-in service's stand-in answers anonymous.
        await header.InvokeAsync(() => state.User = new UserDto { Username = "jdoe" });
        Assert.Contains("[jdoe]", header.Find("a.app-button").TextContent);
        Assert.Empty(header.FindAll("a[title$=' Employee Login']"));

        // Navigates away from home first, so the return to Home after logout shows up as a change.
        ctx.Navigation.NavigateTo("00000901__/0/1");
        Click(header, "a.dropdown-item", "Logout");
        header.WaitForAssertion(() => Assert.Equal(Home, ctx.Navigation.Uri));
        Assert.Null(state.User);
        Assert.NotNull(header.Find("a[title$=' Employee Login']"));
    }

    [Fact]
    public void Clear_cache_page_clears_the_server_cache_and_returns_home()
    {
        using var ctx = new ClientContext(server);
        var store = server.Services.GetRequiredService<DataStore>();
        // Keeps the current Data so the test can check later that clearing the cache replaced it.
        var data = store.Data;
        ctx.Navigation.NavigateTo("ClearServerCache");
        var page = ctx.Render<ClearServerCache>();

        Assert.Contains("Refreshing...", page.Markup);
        page.WaitForAssertion(() => Assert.Equal(Home, ctx.Navigation.Uri));
        // NotSame shows the cache was really rebuilt as a new object, not just that the page
        // navigated home.
        Assert.NotSame(data, store.Data);
    }

    [Fact]
    public async Task Footer_shows_the_version_and_its_hidden_key_adds_the_connection_string()
    {
        using var ctx = new ClientContext(server);
        var footer = ctx.Render<FooterLayout>();
        footer.WaitForAssertion(() => Assert.EndsWith("| Version 1.0.0", footer.Find("span").TextContent));
        // Clicks the footer's span and returns the HTML, the second argument, of the most recent
        // message box call.
        string Diagnostics()
        {
            Click(footer, "span");
            return (string)ctx.Calls("BootstrapComponents.Modal.showMessageBoxHtml").Last()[1]!;
        }

        var body = Diagnostics();
        Assert.Contains("<div>Version: 1.0.0</div><div>Build: 1</div><div>Data refresh: May 2024</div><div>Environment: Development</div>", body);
        Assert.DoesNotContain("Connection string", body);

        // Typing the machine name into the hidden input unlocks the connection string. The server
        // state's diagnostics then hold it, and on the stub server it is the DataStore folder.
        await footer.InvokeAsync(() => footer.Find("input").Change(Environment.MachineName));
        footer.WaitForAssertion(() => Assert.NotNull(ctx.Get<IServerState>().Diagnostics.ConnectionString));
        Assert.Contains($"<div>Connection string: {server.Services.GetRequiredService<DataStore>().Folder}</div>", Diagnostics());
    }
}
