/*
 * Loads server diagnostics through the repository at construction and on request. Callers await
 * Initialized before reading Diagnostics, which is null when the load failed.
 */
using System.Threading.Tasks;
using SLDWebBlazor.Shared.Dtos;

namespace SLDWebBlazor.Client.Services
{
    public class ServerState : IServerState
    {
        private IRepository Repo { get; set; }

        public DiagnosticsDto Diagnostics { get; private set; }

        public Task Initialized { get; private set; }

        public ServerState(IRepository repository)
        {
            Repo = repository;
            // The load starts without a key and is not awaited; the task is stored for callers to
            // await.
            Initialized = InitializeAsync(null);
        }

        public Task ReInitialize(string diagKey)
        {
            // Each reload is chained to the previous task, so awaiting the new Initialized also
            // waits for every earlier load.
            Initialized = InitializeAsync(diagKey, Initialized);
            return Initialized;
        }

        private async Task InitializeAsync(string diagKey, Task previous = null)
        {
            var responseDiagnostics = await Repo.GetDiagnostics(diagKey);
            // A reload writes after the load it replaced, so the older answer never overwrites it.
            if (previous != null) await previous;
            Diagnostics = responseDiagnostics.GetSuccessfulReturnValueOrDefault();
        }
    }
}
