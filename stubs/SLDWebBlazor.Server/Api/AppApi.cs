using System.Runtime.InteropServices;
using Microsoft.AspNetCore.Mvc;
using SLDWebBlazor.Shared.Dtos;

namespace SLDWebBlazor.Server.Api;

/// <summary>
/// api/App/...: cache, diagnostics, data check, and the stand-in for the sign-in service: nobody
/// is ever signed in (User is always 204), no key or login is made, Logout just says true.
/// </summary>
public static class AppApi
{
    public static void Map(IEndpointRouteBuilder api)
    {
        var group = api.MapGroup("App");

        group.MapGet("ClearCache", (DataStore store) =>
        {
            store.Clear();
            return DataLoads(store);
        });

        group.MapGet("DbCheck", (DataStore store) => DataLoads(store));

        // The key typed in the footer's hidden box; the connection string (here: where the data
        // is read from) only for this machine's host name.
        group.MapPost("Diagnostics", ([FromBody] string? key, DataStore store, IWebHostEnvironment environment) =>
        {
            var loaded = DataLoads(store);
            return new DiagnosticsDto
            {
                Version = typeof(AppApi).Assembly.GetName().Version?.ToString(4),
                LastRefresh = loaded ? store.Data.Network.Refreshed : null,
                Environment = environment.EnvironmentName,
                ConnectionString = string.Equals(key?.Trim(), System.Environment.MachineName, StringComparison.OrdinalIgnoreCase) ? store.Folder : null,
                RuntimePlatform = new RuntimePlatformDto
                {
                    OsPlatform = RuntimeInformation.OSDescription,
                    OsArchitecture = RuntimeInformation.OSArchitecture.ToString(),
                    ProcessArchitecture = RuntimeInformation.ProcessArchitecture.ToString(),
                    AspDotnetVersion = System.Environment.Version.ToString(),
                    AspDotnetFramework = RuntimeInformation.FrameworkDescription,
                },
                DEBUG = false,
            };
        });

        group.MapGet("User", () => Results.NoContent());
        group.MapGet("User/Logout", () => true);
    }

    private static bool DataLoads(DataStore store)
    {
        try
        {
            return store.Data.Routes.Count > 0;
        }
        catch (Exception)
        {
            return false;
        }
    }
}
