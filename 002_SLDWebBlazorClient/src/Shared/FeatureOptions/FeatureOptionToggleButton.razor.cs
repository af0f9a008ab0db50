/*
 * Renders one feature as a visibility toggle button and, for features with imagery, a second
 * button that plots the feature on the map. Clicks only flip properties on the shared
 * FeatureOptionDto. The real work runs in the PropertyChanged handler. That handler updates the JS
 * map, keeps the persisted hidden-feature list in step, notifies the parent through the two
 * callbacks, and ties the two flags together.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using SLDWebBlazor.Client.Services;
using SLDWebBlazor.Shared.Dtos;
using System;
using System.ComponentModel;

namespace SLDWebBlazor.Client.Shared.FeatureOptions;

public class FeatureOptionToggleButton : ComponentBase, IDisposable
{
    [Parameter]
    public FeatureOptionDto Feature { get; set; } = null!;
    [Parameter]
    public EventCallback<FeatureOptionDto> FeatureOptionVisibilityChanged { get; set; }
    [Parameter]
    public EventCallback<FeatureOptionDto> FeatureOptionPlotMapGpsChanged { get; set; }

    [Inject]
    private IApplicationState AppState { get; set; } = null!;
    [Inject]
    private IUserConfig UserConfig { get; set; } = null!;
    [Inject]
    private IJsMethods Js { get; set; } = null!;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "style", "display:flex; flex-direction:row; align-items:center;");

        builder.OpenElement(2, "button");
        builder.AddAttribute(3, "type", "button");
        // When not active, the null concatenates as an empty string, leaving a harmless trailing
        // space.
        builder.AddAttribute(4, "class", "btn btn-sm feature-button " + (Feature.IsVisible ? "active" : null));
        builder.AddAttribute(5, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Feature.IsVisible = !Feature.IsVisible));
        builder.AddContent(6, Feature.DisplayName);
        builder.CloseElement();

        if (Feature.HasImagery)
        {
            builder.OpenElement(7, "button");
            builder.AddAttribute(8, "title", "Show on map");
            builder.AddAttribute(9, "type", "button");
            builder.AddAttribute(10, "class", "btn btn-sm feature-button-gps " + (Feature.PlotMapGps ? "active" : null));
            builder.AddAttribute(11, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Feature.PlotMapGps = !Feature.PlotMapGps));
            builder.OpenElement(12, "i");
            // Shows "fas fa-map-marker-alt" when plotted and "fas fa-map-marker" otherwise.
            builder.AddAttribute(13, "class", "fas fa-map-marker" + (Feature.PlotMapGps ? "-alt" : null));
            builder.CloseElement();
            builder.CloseElement();
        }

        builder.CloseElement();
    }

    private async void OnFeaturePropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        switch (e.PropertyName)
        {
            case nameof(Feature.IsVisible):
                Js.Site.SetFeatureVisibility(Feature, false);
                Js.Site.SetMilepostValuesVisibility((Feature.IsVisible && AppState.MilepostValuesVisible), false, Feature);
                // Awaited so the hidden list is edited only after settings have loaded. The checks
                // keep each id in the list at most once.
                await UserConfig.Initialization;
                if (Feature.IsVisible && UserConfig.Settings.HiddenFeatures.Contains(Feature.FeatureId))
                    UserConfig.Settings.HiddenFeatures.Remove(Feature.FeatureId);
                else if (!Feature.IsVisible && !UserConfig.Settings.HiddenFeatures.Contains(Feature.FeatureId))
                    UserConfig.Settings.HiddenFeatures.Add(Feature.FeatureId);
                await FeatureOptionVisibilityChanged.InvokeAsync(Feature);
                // Hiding a feature also stops its GPS plot. This set can raise PropertyChanged
                // again and run the PlotMapGps case.
                if (!Feature.IsVisible)
                    Feature.PlotMapGps = false;
                break;
            case nameof(Feature.PlotMapGps):
                await FeatureOptionPlotMapGpsChanged.InvokeAsync(Feature);
                // Plotting forces visibility on. For example, if a hidden feature's GPS is
                // switched on, the callback first removes the layer because IsVisible is false.
                // Setting IsVisible then runs the visibility case, whose callback loads the layer
                // now that both flags are true.
                if (Feature.PlotMapGps)
                    Feature.IsVisible = true;
                break;
        }
        StateHasChanged();
    }

    protected override void OnParametersSet()
    {
        // Removing before adding keeps repeated parameter sets from subscribing the handler more
        // than once to the same Feature.
        Feature.PropertyChanged -= OnFeaturePropertyChanged;
        Feature.PropertyChanged += OnFeaturePropertyChanged;
    }

    public void Dispose()
    {
        Feature.PropertyChanged -= OnFeaturePropertyChanged;
    }
}
