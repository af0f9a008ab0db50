// Stand-in for the project's real back end (a database-backed API with a sheet renderer, a photo
// archive, a geocoder, map and basemap services, a report renderer and a sign-in service), which
// cannot be had here. It hosts the client at /SheetViewer/ and answers every API route under
// /SheetViewer/api/ from the small JSON data set in Data/.
using System.Net;
using SLDWebBlazor.Server.Api;
using SLDWebBlazor.Server.StandIns;

namespace SLDWebBlazor.Server;

public class Program
{
    public static void Main(string[] args)
    {
        var builder = WebApplication.CreateBuilder(args);
        // The client's wwwroot and _framework files, from the build output in any environment.
        builder.WebHost.UseStaticWebAssets();
        // Loopback only: 127.0.0.1 unless --urls names another loopback address.
        var urls = builder.Configuration["urls"];
        if (string.IsNullOrWhiteSpace(urls))
            builder.WebHost.UseUrls("http://127.0.0.1:5080");
        else if (urls.Split(';', StringSplitOptions.RemoveEmptyEntries).Any(url => !IsLoopback(url)))
            throw new InvalidOperationException($"Only loopback addresses may be bound: {urls}");
        builder.Services.AddSingleton<DataStore>();
        builder.Services.AddSingleton<PrintStore>();

        var app = builder.Build();
        app.UseBlazorFrameworkFiles("/SheetViewer");
        app.UseStaticFiles();

        var api = app.MapGroup("/SheetViewer/api");
        RouteApi.Map(api);
        FeatureApi.Map(api);
        AppApi.Map(api);
        SheetApi.Map(api);
        ImageApi.Map(api);
        ReportApi.Map(api);
        MapApi.Map(api);
        // An unknown API route is 404, not the client page.
        api.Map("{**path}", () => Results.NotFound());

        app.MapGet("/", () => Results.Redirect("/SheetViewer/"));
        app.MapFallbackToFile("/SheetViewer/{**path:nonfile}", "SheetViewer/index.html");
        app.Run();
    }

    private static bool IsLoopback(string url)
    {
        var host = url.Split("://").Last().Split('/')[0];
        host = host.StartsWith('[') ? host[1..host.IndexOf(']')] : host.Split(':')[0];
        return host.Equals("localhost", StringComparison.OrdinalIgnoreCase) || IPAddress.TryParse(host, out var ip) && IPAddress.IsLoopback(ip);
    }
}
