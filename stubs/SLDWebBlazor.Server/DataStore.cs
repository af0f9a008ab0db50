using SLDWebBlazor.Server.Model;

namespace SLDWebBlazor.Server;

/// <summary>
/// Reads the data files once and keeps them; Clear drops them so the next use reads them again
/// (api/App/ClearCache). The files are looked for in the output folder, then the content root.
/// </summary>
public class DataStore(IWebHostEnvironment environment)
{
    private readonly object _lock = new();
    private StubData? _data;

    public StubData Data
    {
        get
        {
            lock (_lock)
                return _data ??= StubData.Load(Folder);
        }
    }

    public string Folder
    {
        get
        {
            var output = Path.Combine(AppContext.BaseDirectory, "Data");
            return File.Exists(Path.Combine(output, "network.json")) ? output : Path.Combine(environment.ContentRootPath, "Data");
        }
    }

    public void Clear()
    {
        lock (_lock)
            _data = null;
    }
}
