using System.Threading.Tasks;

namespace SLDWebBlazor.Client.Shared.SheetViewer
{
    public partial class SheetViewer
    {
        protected override async Task OnInitializedAsync()
        {
            // settings are not initialized yet
            await UserConfig.Initialization;

            // Rerender so controls bound to user settings show the loaded values.
            StateHasChanged(); // make sure settings are reflected on UI
            SetRoadSymbology();             // will be hidden until map loads, but part of same action
        }
    }
}
