/*
 * Renders the top bar: a logo that returns home, the title, a user menu or a login link, a Reports
 * dropdown and the app-link widgets. OnInitialized subscribes to AppState.UserChanged and Dispose
 * unsubscribes, so a user change made elsewhere re-renders the bar. OnInitializedAsync loads the
 * county list and fetches the logged-in user when AppState has none. The Reports menu pairs a
 * Pdf/Excel toggle held in Format with one mileage link for the whole state and one per county,
 * each opening the report URL in a new tab.
 */
using System;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using SLDWebBlazor.Client.Services;
using SLDWebBlazor.Client.Utils;
using System.Web;

namespace SLDWebBlazor.Client.Shared;

public class HeaderLayout : ComponentBase, IDisposable
{
    [Inject] private IApplicationState AppState { get; set; }
    [Inject] private IJsMethods Js { get; set; }
    [Inject] private NavigationManager NavMgr { get; set; }
    [Inject] private IUserConfig UserConfig { get; set; }
    [Inject] private IRepository Repo { get; set; }

    /// <summary>
    /// Counties may be null when the repository call does not succeed; rendering falls back to an
    /// empty list.
    /// </summary>
    private IEnumerable<SLDWebBlazor.Shared.Dtos.CountyDto> Counties { get; set; }

    /// <summary>
    /// Keeps the base URI up to /SheetViewer and appends the dashboard path, so X/SheetViewer/
    /// becomes X/Secure/Dashboard/. The base URI must contain /SheetViewer; otherwise IndexOf gives
    /// -1 and Substring throws.
    /// </summary>
    private string GetDataSourceEditorLink() => NavMgr.BaseUri.Substring(0, NavMgr.BaseUri.IndexOf("/SheetViewer")) + "/Secure/Dashboard/";

    /// <summary>
    /// Same prefix rule as the editor link, plus the login path with the full base URI URL-encoded
    /// as the url query value.
    /// </summary>
    private string GetLoginLink() => (NavMgr.BaseUri.Substring(0, NavMgr.BaseUri.IndexOf("/SheetViewer")) + 
                                      "/Secure/Dashboard/Login?url=" + HttpUtility.UrlEncode(NavMgr.BaseUri));

    /// <summary>
    /// Report format for mileage links, Pdf until one of the toggle buttons sets it.
    /// </summary>
    private ReportFormat Format { get; set; } = ReportFormat.Pdf;

    #region Event Handlers

    /// <summary>
    /// A null county name comes from the Statewide Mileage link; a county name comes from that
    /// county's link.
    /// </summary>
    private void OnMileageReportClick(string countyName)
    {
        Js.Native.WindowOpen(Repo.GetMileageReportApiUrl(countyName, Format), "_blank");
    }
    /// <summary>
    /// The second argument of NavigateTo forces a full reload of the app from the base address
    /// rather than client-side routing.
    /// </summary>
    private async void OnHomeClick(MouseEventArgs e)
    {
        // Make sure the user SETTINGS has been initialized from local storage
        await UserConfig.Initialization;
        UserConfig.Settings.Segment = null;
        NavMgr.NavigateTo("", true);
    }

    /// <summary>
    /// Clears AppState.User after the repository logout, then fully reloads from the base address.
    /// </summary>
    async Task Logout(MouseEventArgs e)
    {
        await Repo.Logout();
        AppState.User = null;
        NavMgr.NavigateTo("", true);
    }

    /// <summary>
    /// Re-renders so the user menu or login link matches the current user.
    /// </summary>
    private void OnUserChanged(object sender, EventArgs e) => StateHasChanged();
    #endregion

    /// <summary>
    /// The logged-in user is fetched only when AppState has none, so a user already set elsewhere
    /// is kept.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        Counties = (await Repo.GetCounties()).GetSuccessfulReturnValueOrDefault();

        if (AppState.User == null)
            AppState.User = await Repo.GetLoggedInUser();
    }

    /// <summary>
    /// Subscribes in the synchronous hook, which runs before OnInitializedAsync, so changes made
    /// while data loads are still seen.
    /// </summary>
    protected override void OnInitialized()
    {
        AppState.UserChanged += OnUserChanged;
    }

    /// <summary>
    /// Unsubscribes so AppState no longer calls into this component after it is removed.
    /// </summary>
    public void Dispose()
    {
        AppState.UserChanged -= OnUserChanged;
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "style", "display:flex; align-items:center;");

        // Logo and title
        builder.OpenElement(2, "img");
        builder.AddAttribute(3, "src", "assets/cytario_logo.png");
        builder.AddAttribute(4, "class", "app-icon");
        builder.AddAttribute(5, "style", "cursor:pointer;");
        builder.AddAttribute(6, "title", "Home");
        builder.AddAttribute(7, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnHomeClick));
        builder.CloseElement();
        builder.AddMarkupContent(8, "\r\n    ");
        builder.AddMarkupContent(9, "<div style=\"padding:2px;\">CYTARIO Web Straight Line Diagrams</div>\r\n\r\n    ");

        // User menu or login link
        builder.OpenElement(10, "div");
        builder.AddAttribute(11, "style", "margin-left:10px; margin-right:12px;");
        // A set user gets the dropdown with their name, data sources and logout; otherwise only
        // the login icon link shows.
        if (AppState.User != null)
        {
            builder.OpenElement(12, "div");
            builder.AddAttribute(13, "class", "dropdown");
            builder.AddAttribute(14, "style", "display:inline;");

            builder.OpenElement(15, "a");
            builder.AddAttribute(16, "href", "#");
            builder.AddAttribute(17, "class", "app-button dropdown-toggle");
            builder.AddAttribute(18, "style", "text-decoration:none;");
            builder.AddAttribute(19, "id", "dropdownMenuButton");
            builder.AddAttribute(20, "data-toggle", "dropdown");
            builder.AddAttribute(21, "aria-haspopup", "true");
            builder.AddAttribute(22, "aria-expanded", "false");
            builder.AddMarkupContent(23, "\r\n                    [");
            builder.AddContent(24, AppState.User.Username);
            builder.AddMarkupContent(25, "]\r\n                ");
            builder.CloseElement();
            builder.AddMarkupContent(26, "\r\n                ");

            builder.OpenElement(27, "div");
            builder.AddAttribute(28, "class", "dropdown-menu");
            builder.AddAttribute(29, "aria-labelledby", "dropdownMenuButton");

            builder.OpenElement(30, "a");
            builder.AddAttribute(31, "class", "dropdown-item");
            builder.AddAttribute(32, "href", GetDataSourceEditorLink());
            builder.AddAttribute(33, "target", "_self");
            builder.AddContent(34, "Custom Data Sources");
            builder.CloseElement();
            builder.AddMarkupContent(35, "\r\n                    <div class=\"dropdown-divider\"></div>\r\n                    ");

            builder.OpenElement(36, "a");
            builder.AddAttribute(37, "class", "dropdown-item");
            builder.AddAttribute(38, "href", "#");
            builder.AddAttribute(39, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Logout));
            builder.AddContent(40, "Logout");
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
        }
        else
        {
            builder.OpenElement(41, "a");
            builder.AddAttribute(42, "href", GetLoginLink());
            builder.AddAttribute(43, "title", "CYTARIO Employee Login");
            builder.AddMarkupContent(44, "<i class=\"far fa-user\"></i>");
            builder.CloseElement();
        }
        builder.CloseElement();
        builder.AddMarkupContent(45, "\r\n\r\n    ");

        // Reports menu and app links
        builder.OpenElement(46, "div");
        builder.AddAttribute(47, "style", "margin-left:auto; margin-right:2px;");

        builder.OpenElement(48, "div");
        builder.AddAttribute(49, "class", "dropdown");
        builder.AddAttribute(50, "style", "display:inline;");
        builder.AddMarkupContent(51, "<a href=\"#\" class=\"app-button dropdown-toggle\" style=\"text-decoration:none;\" id=\"dropdownMenuButton\" data-toggle=\"dropdown\" aria-haspopup=\"true\" aria-expanded=\"false\">\r\n                Reports\r\n            </a>\r\n            ");

        builder.OpenElement(52, "div");
        builder.AddAttribute(53, "class", "dropdown-menu");
        builder.AddAttribute(54, "aria-labelledby", "dropdownMenuButton");

        builder.OpenElement(55, "div");
        builder.AddAttribute(56, "class", "btn-group dropdown-item");
        builder.AddAttribute(57, "role", "group");
        builder.AddAttribute(58, "aria-label", "Report Format");
        // The inline handler stops the click from bubbling past the format button group to the
        // elements around it.
        builder.AddAttribute(59, "onclick", "arguments[0].stopPropagation();");

        builder.OpenElement(60, "button");
        builder.AddAttribute(61, "type", "button");
        // Worked value: when Format is Pdf the inserted part is null, giving btn btn-primary;
        // otherwise btn btn-outline-primary. The Excel button mirrors this.
        builder.AddAttribute(62, "class", "btn btn-" + (Format == ReportFormat.Pdf ? null : "outline-") + "primary");
        // Format changes on mouse down and the component re-renders, so the button highlight
        // follows the choice.
        builder.AddAttribute(63, "onmousedown", EventCallback.Factory.Create<MouseEventArgs>(this, () => Format = ReportFormat.Pdf));
        builder.AddMarkupContent(64, "<i class=\"far fa-file-pdf\"></i> Pdf");
        builder.CloseElement();
        builder.AddMarkupContent(65, "\r\n                    ");

        builder.OpenElement(66, "button");
        builder.AddAttribute(67, "type", "button");
        builder.AddAttribute(68, "class", "btn btn-" + (Format == ReportFormat.Excel ? null : "outline-") + "primary");
        builder.AddAttribute(69, "onmousedown", EventCallback.Factory.Create<MouseEventArgs>(this, () => Format = ReportFormat.Excel));
        builder.AddMarkupContent(70, "<i class=\"far fa-file-excel\"></i> Excel");
        builder.CloseElement();

        builder.CloseElement();
        builder.AddMarkupContent(71, "\r\n                ");

        builder.OpenElement(72, "a");
        builder.AddAttribute(73, "class", "dropdown-item");
        builder.AddAttribute(74, "href", "#");
        // Passes null, which OnMileageReportClick forwards as the statewide report request.
        builder.AddAttribute(75, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnMileageReportClick(null)));
        builder.AddContent(76, "Statewide Mileage");
        builder.CloseElement();

        // Each loop iteration has its own county variable, so every link's lambda passes its own
        // county name; a null list gives no county links.
        foreach (var county in Counties ?? new List<SLDWebBlazor.Shared.Dtos.CountyDto>())
        {
            builder.OpenElement(77, "a");
            builder.AddAttribute(78, "class", "dropdown-item");
            builder.AddAttribute(79, "href", "#");
            builder.AddAttribute(80, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnMileageReportClick(county.Name)));
            builder.AddContent(81, county.Name);
            builder.AddContent(82, " County");
            builder.CloseElement();
        }

        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(83, "\r\n\r\n        ");

        // App-link widgets render as child components after the Reports dropdown.
        builder.OpenComponent<Widgets.VideoLogAppLink>(84);
        builder.CloseComponent();
        builder.AddMarkupContent(85, "\r\n        ");
        builder.OpenComponent<Widgets.QueryBuilderAppLink>(86);
        builder.CloseComponent();
        builder.AddMarkupContent(87, "\r\n        ");
        builder.OpenComponent<Widgets.PhotoBookAppLink>(88);
        builder.CloseComponent();
        builder.AddMarkupContent(89, "\r\n        ");
        builder.AddMarkupContent(90, "<a href=\"https://sldsupport.example/support/home\" target=\"_blank\" style=\"padding-right:5px;\" title=\"Need assistance or have a question about a feature? Click here to visit our online knowledgebase.\"><i class=\"far fa-question-circle\"></i></a>");

        builder.CloseElement();
        builder.CloseElement();
    }
}
