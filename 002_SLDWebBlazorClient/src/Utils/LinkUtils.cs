using Microsoft.AspNetCore.Components;
using SLDWebBlazor.Client.Services;

namespace SLDWebBlazor.Client.Utils;

public static class LinkUtils
{
    // ReSharper disable InconsistentNaming
    public enum SldApp
    {
        SheetViewer,
        VideoLog,
        PhotoBook,
        DataBrowser
    }
    // ReSharper restore InconsistentNaming
    
    public static string GetAppBaseUri(SldApp app, IServerState serverState, NavigationManager navigationManager)
    {
        // Get the current call and our destination
        var current = SldApp.SheetViewer;
        // The source app is always SheetViewer, so BaseUri must contain "SheetViewer". Replace
        // swaps every occurrence of it, not just the path segment.
        var currentAppPath = current.ToString();
        var nextAppPath = app.ToString();

        // Videolog and PhotoBook share a folder path to keep things DRY
        if (current == SldApp.PhotoBook)
            currentAppPath = $"VideoLog/{currentAppPath}";
        // PhotoBook lives under the VideoLog folder, so a base of .../SheetViewer/ becomes
        // .../VideoLog/PhotoBook/.
        if (app == SldApp.PhotoBook)
            nextAppPath = $"VideoLog/{nextAppPath}";

        // Replace in the appropriate app name in the URI
        var uri = navigationManager.BaseUri.Replace(currentAppPath, nextAppPath);
        
        // If a linked localhost app, replace those as well
        if (serverState.Diagnostics?.DEBUG == true)
        {
            currentAppPath = GetAppDebuggingPort(current);
            nextAppPath = GetAppDebuggingPort(app);
            // In debug builds each app runs on its own localhost port, so the port is swapped as
            // well as the path.
            uri = uri.Replace($"localhost:{currentAppPath}", $"localhost:{nextAppPath}");
        }

        // The trailing separator is trimmed so callers can append paths starting with '/'.
        return uri.TrimEnd('/', '\\');
    }

    /// <summary>
    /// VideoLog and PhotoBook share one port, as they share a folder path. An enum value not listed
    /// here throws.
    /// </summary>
    private static string GetAppDebuggingPort(SldApp app)
    {
        return app switch
        {
            SldApp.SheetViewer   => "55918",
            SldApp.VideoLog      => "49779",
            SldApp.PhotoBook     => "49779",
            SldApp.DataBrowser   => "63073",
            _ => throw new NotImplementedException()
        };
    }
}
