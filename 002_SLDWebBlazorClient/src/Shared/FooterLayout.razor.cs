/*
 * Renders the footer line with the year, fixed text, the short version and a nearly invisible text
 * box. OnInitializedAsync waits for ServerState to finish, then derives ShortVersion, Build and
 * RefreshDate from its diagnostics. Clicking the version text builds an HTML dialog from those
 * values and from server and client runtime details. Committing a key in the text box
 * reinitializes ServerState with that key and re-renders the footer.
 */
using System.Runtime.InteropServices;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using SLDWebBlazor.Client.Services;

namespace SLDWebBlazor.Client.Shared;

public class FooterLayout : ComponentBase
{
    private string Version { get; set; }
    private string Build { get; set; }
    private string ShortVersion { get; set; }
    private string RefreshDate { get; set; }

    /// <summary>
    /// Backing field for the text box; it is reset to null right after each key is used, so it
    /// holds a value only briefly.
    /// </summary>
    private string _diagHostName = null;

    // ReSharper disable once MemberCanBePrivate.Global
    [Inject] private IServerState ServerState { get; set; }
    [Inject] private IJsMethods Js { get; set; }
    [Inject] private IApplicationState AppState { get; set; }
    [Inject] private IRepository Repo { get; set; }
    
    private string DiagHostName
    {
        get => _diagHostName;
        // An unchanged value is ignored. A new value starts GetDiagnostics without waiting for it,
        // then the field returns to null, so the box empties and entering the same key again still
        // counts as a change.
        set
        {
            if (_diagHostName == value) return;
            
            _diagHostName = value; 

            GetDiagnostics(_diagHostName);
            _diagHostName = null;
        }
    }

    /// <summary>
    /// Awaits ServerState.ReInitialize with the key, then calls StateHasChanged so the footer
    /// re-renders with the reloaded state.
    /// </summary>
    private async Task GetDiagnostics(string diagKey)
    {
        await ServerState.ReInitialize(diagKey);
        StateHasChanged();
    }
        
    #region Event handlers

    private void OnClick(MouseEventArgs e)
    {
        // Script for the title span: clicking the title reveals the hidden #easteregg1 block and
        // hides it again after 10000 ms, which is ten seconds.
        var clickToShowHidden = "window.setTimeout(function(){$('#easteregg1').css('display', 'none')}, 10000);";
        var headerHtml = $"<span onclick=\"$('#easteregg1').css('display', 'unset'); {clickToShowHidden}\">CYTARIO Web Straight Line Diagrams</span>";
        var footerHtml = $"&copy; {DateTime.Now.Year} CYTARIO";
        var bodyHtml = $"<div>Version: {ShortVersion}</div>";
        bodyHtml += $"<div>Build: {Build}</div>";
        bodyHtml += $"<div>Data refresh: {RefreshDate}</div>";
        
        // Environment
        bodyHtml += $"<div>Environment: {ServerState.Diagnostics.Environment}</div>";
        if (ServerState.Diagnostics.ConnectionString != null)
            bodyHtml += $"<div>Connection string: {ServerState.Diagnostics.ConnectionString}</div>";
            
        // Hardware/Software
        if (ServerState.Diagnostics.RuntimePlatform != null)
        {
            // The runtime section is added only when the server sent RuntimePlatform; Server rows
            // come from the diagnostics, Client rows from RuntimeInformation and Environment in
            // the process running this component.
            bodyHtml += $"<br/>";
            
            bodyHtml += $"Server";
            bodyHtml += $"<div>Os Platform: {ServerState.Diagnostics.RuntimePlatform.OsPlatform}</div>";
            bodyHtml += $"<div>Os Architecture: {ServerState.Diagnostics.RuntimePlatform.OsArchitecture}</div>";
            bodyHtml += $"<div>Process Architecture: {ServerState.Diagnostics.RuntimePlatform.ProcessArchitecture}</div>";
            bodyHtml += $"<div>AspDotnet Version: {ServerState.Diagnostics.RuntimePlatform.AspDotnetVersion}</div>";
            bodyHtml += $"<div>AspDotnet Framework: {ServerState.Diagnostics.RuntimePlatform.AspDotnetFramework}</div>";

            bodyHtml += $"<br/>";
            bodyHtml += $"Client";
            bodyHtml += $"<div>Os Platform: {RuntimeInformation.OSDescription}</div>";
            bodyHtml += $"<div>Os Architecture: {RuntimeInformation.OSArchitecture.ToString()}</div>";
            bodyHtml += $"<div>Process Architecture: {RuntimeInformation.ProcessArchitecture.ToString()}</div>";
            bodyHtml += $"<div>Environment Version: {Environment.Version.ToString()}</div>";
            bodyHtml += $"<div>Framework Description: {RuntimeInformation.FrameworkDescription}</div>";
        }

        bodyHtml += $"<div id='easteregg1' style='display:none;'><br/><br/>Site designed and written by <a href='mailto:developer@mail.example?subject=Kudos!' style='text-decoration:none; color:unset;'>Example Engineering Group</a>.</div>";
        
        // Header, body and footer strings go to the message box as HTML, with the values inserted
        // as they stand.
        Js.Bootstrap.ShowMessageBoxHtml(headerHtml, bodyHtml, footerHtml);
    }
    
    #endregion 

    protected override async Task OnInitializedAsync()
    {
        // Waits for ServerState.Initialized before reading Diagnostics, so the values below come
        // from the finished initialization.
        await ServerState.Initialized;

        Version = ServerState.Diagnostics.Version;

        // LastRefresh is shown as full month name and four-digit year; a null date gives n/a.
        RefreshDate = ServerState.Diagnostics.LastRefresh?.ToString("MMMM yyyy") ?? "n/a";

        var vers = Version?.Split('.').ToList();
        // A four-part version such as w.x.y.z gives ShortVersion w.x.y and Build z; any other
        // shape keeps the full string as ShortVersion and leaves Build null.
        if (vers?.Count == 4)
        {
            ShortVersion = string.Join('.', vers.Take(3));
            Build = vers.LastOrDefault();
        }
        else
        {
            ShortVersion = ServerState.Diagnostics?.Version;
        }
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "style", "display:flex; align-items:center; justify-content:space-between; padding:5px;");

        // Copyright and version, click for details
        builder.OpenElement(2, "span");
        builder.AddAttribute(3, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnClick));
        builder.AddContent(4, "© ");
        builder.AddContent(5, DateTime.Now.Year);
        builder.AddContent(6, " CYTARIO | Version ");
        builder.AddContent(7, ShortVersion);
        builder.CloseElement();
        builder.AddMarkupContent(8, "\r\n    ");

        // Hidden diagnostics key entry
        builder.OpenElement(9, "input");
        builder.AddAttribute(10, "type", "text");
        builder.AddAttribute(11, "style", "border:none; background-color:transparent; width:1rem;");
        builder.AddAttribute(12, "value", BindConverter.FormatValue(DiagHostName));
        // The binder writes the committed text into DiagHostName on change, which starts the
        // diagnostics reload; SetUpdatesAttributeName marks value as the attribute this event
        // updates, so the renderer keeps it in step.
        builder.AddAttribute(13, "onchange", EventCallback.Factory.CreateBinder(this, new Action<string>(value => DiagHostName = value), DiagHostName));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();

        builder.CloseElement();
    }
}
