using System.Net;
using System.Text;
using SLDWebBlazor.Server.StandIns;
using SLDWebBlazor.Shared.Dtos;

namespace SLDWebBlazor.Server.Api;

/// <summary>
/// api/Image/Feature/...: stand-in for the photo archive (every photo is the same blank
/// placeholder) and for printing a feature: its photo with the title and tables the client posts
/// as a FeatureLayoutDto, kept by the <see cref="PrintStore"/> stand-in.
/// </summary>
public static class ImageApi
{
    private const string Photo = "{year}/{photoSri}/{rdName}/{direction}/{camera}/{imageName}/{rdType}/{series}";

    public static void Map(IEndpointRouteBuilder api)
    {
        var group = api.MapGroup("Image/Feature");

        group.MapGet(Photo, () => Results.File(PlaceholderPng.Photo, "image/png"));

        group.MapMethods($"Download/Create/{Photo}", new[] { "GET", "POST" }, async (string photoSri, string imageName, string year, HttpRequest request, PrintStore prints) =>
        {
            var layout = request.HasJsonContentType() ? await request.ReadFromJsonAsync<FeatureLayoutDto>() : null;
            var title = WebUtility.HtmlEncode(layout?.Title ?? imageName);
            // The tables come from the client's own markup, so they go in as HTML.
            var html = $"<!DOCTYPE html><html><head><meta charset=\"utf-8\"><title>{title}</title></head><body>"
                       + $"<h3>{title}</h3><img alt=\"{WebUtility.HtmlEncode(imageName)}\" style=\"max-width:100%\" src=\"data:image/png;base64,{Convert.ToBase64String(PlaceholderPng.Photo)}\">"
                       + $"<p>{WebUtility.HtmlEncode($"{photoSri} {imageName} {year}")}</p>{layout?.ParentTableHtml}{layout?.ChildTablesHtml}</body></html>";
            var filename = $"{Path.GetFileNameWithoutExtension(imageName)}.html";
            var key = prints.Add(filename, Encoding.UTF8.GetBytes(html), "text/html; charset=utf-8");
            return Results.Json(new DownloadableFileDescriptorDto { Key = key, Filename = filename });
        });

        group.MapGet("Download/Get/{filename}", (string filename, string? key, bool? attachment, HttpResponse response, PrintStore prints) =>
            prints.Result(response, key, filename, attachment == true));
    }
}
