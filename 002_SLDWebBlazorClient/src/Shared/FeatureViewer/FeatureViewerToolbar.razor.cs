/*
 * Provides the feature viewer's toolbar actions. Closing clears both the selected detail and the
 * selected image, and popout opens the selected image's URL in a window. The print action reads
 * the title and tables already rendered on the page and passes them, with a creation URL, to a
 * script call that builds a printable sheet. The toolbar re-renders when either selection changes.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using SLDWebBlazor.Client.Services;
using SLDWebBlazor.Shared.Dtos;

namespace SLDWebBlazor.Client.Shared.FeatureViewer;

public partial class FeatureViewerToolbar : IDisposable
{
    private void OnToolbarCloseButtonClick(Microsoft.AspNetCore.Components.Web.MouseEventArgs e)
    {
        AppState.SelectedFeatureDetail = null;
        AppState.SelectedFeatureImage = null;
    }

    private async void CreatePrintableSheet()
    {
        var title = await Js.Native.GetProperty(".featureCardTitle","innerText");
        var parentTable = await Js.Native.GetProperty(".feature-grid", "outerHTML");
        var childTables = await Js.Native.GetProperty(".feature-summary", "outerHTML");

        // Only missing summary tables stop the action; a null title or parent table still goes
        // into the layout.
        if (childTables is null)
        {
            return;
        }

        // The creation URL is derived from the currently selected image, not from the detail.
        var href = Repo.GetFeatureCreateApiUrl(AppState.SelectedFeatureImage);

        var dto = new FeatureLayoutDto
        {
            Title = title,
            ParentTableHtml = parentTable,
            ChildTablesHtml = childTables
        };
        Js.Site.CreatePrintableFeature(href, dto);
    }

    private void Popout(Microsoft.AspNetCore.Components.Web.MouseEventArgs e)
    {
        Js.Native.WindowOpen(Repo.GetFeatureImageApiUrl(AppState.SelectedFeatureImage), "");
    }

    protected override void OnInitialized()
    {
        AppState.SelectedFeatureImageChanged += OnAppStateChanged;
        AppState.SelectedFeatureDetailChanged += OnAppStateChanged;
    }

    public void Dispose()
    {
        AppState.SelectedFeatureImageChanged -= OnAppStateChanged;
        AppState.SelectedFeatureDetailChanged -= OnAppStateChanged;
    }

    private void OnAppStateChanged(object? sender, EventArgs e) => StateHasChanged();
}
