using SLDWebBlazor.Client.Dtos;
using SLDWebBlazor.Client.Utils;
using SLDWebBlazor.Shared.Dtos;
using System.Net.Http.Json;

namespace SLDWebBlazor.Client.Services;

/// <summary>
/// Aggregates information about the state of the server.
/// </summary>
public interface IServerState
{
    /// <summary>
    /// Reloads the diagnostics; diagKey is passed through to the server request.
    /// </summary>
    Task ReInitialize(string diagKey);

    DiagnosticsDto Diagnostics { get; }

    /// <summary>
    /// This task in incomplete until the server state has been initialized.
    /// THis allows an app to block until initialization is completed.
    /// </summary>
    Task Initialized { get; }

}
