/*
 * Holds the injected services and the state that the other parts of the class share. _lastUrl
 * starts empty, so the first sheet URL that is not empty always differs from it and triggers a
 * load.
 */
using Microsoft.AspNetCore.Components;
using SLDWebBlazor.Client.Services;

namespace SLDWebBlazor.Client.Shared.SheetViewer
{
    public partial class SheetViewer
    {
        [Inject]
        private IUserConfig UserConfig { get; set; }

        [Inject]
        private IJsMethods Js { get; set; }

        [Inject]
        private IApplicationState AppState { get; set; }

        [Inject]
        private IRepository Repo { get; set; }

        private bool isMapInitialized = false;
        private const int MapDefaultHeight = 200;
        private const int MapMinimumHeight = 100;

        private string _lastUrl = "";
    }
}
