using System.Collections.Concurrent;

namespace SLDWebBlazor.Server.StandIns;

/// <summary>
/// Stand-in for the print service's file store: printable files are kept in memory under a new
/// key until the server stops.
/// </summary>
public class PrintStore
{
    private readonly ConcurrentDictionary<string, (string Filename, byte[] Content, string ContentType)> _files = new();

    public string Add(string filename, byte[] content, string contentType)
    {
        var key = Guid.NewGuid().ToString("N");
        _files[key] = (filename, content, contentType);
        return key;
    }

    /// <summary>The file kept under the key, if its name is the one asked for.</summary>
    public (string Filename, byte[] Content, string ContentType)? Get(string? key, string filename) =>
        key != null && _files.TryGetValue(key, out var file) && file.Filename == filename ? file : null;

    /// <summary>The file inline, or as an attachment when asked; an unknown key is 404.</summary>
    public IResult Result(HttpResponse response, string? key, string filename, bool attachment)
    {
        if (Get(key, filename) is not { } file)
            return Results.NotFound();
        if (attachment)
            return Results.File(file.Content, file.ContentType, file.Filename);
        response.Headers.ContentDisposition = $"inline; filename=\"{file.Filename}\"";
        return Results.File(file.Content, file.ContentType);
    }
}
