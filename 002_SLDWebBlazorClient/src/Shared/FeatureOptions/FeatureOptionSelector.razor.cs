/*
 * Builds the feature side panel: a toolbar with defaults and clear actions, a milepost-values
 * switch, and one FeatureOptionToggleButton per feature in AppState.Features. On startup it loads
 * the feature list and applies the user's hidden-feature settings, using the default set on a
 * first run. Toggle buttons report visibility and map-GPS changes back through callbacks. Those
 * callbacks, and SheetLoaded for every visible feature, run ConfigureFeatureLayer, which loads or
 * removes the matching map layer through the JS bridge. OnInitialized subscribes to three AppState
 * events before OnInitializedAsync runs, and Dispose removes them.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using SLDWebBlazor.Client.Services;
using SLDWebBlazor.Client.Shared.Widgets;
using SLDWebBlazor.Shared.Dtos;
using SLDWebBlazor.Shared.Utils;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace SLDWebBlazor.Client.Shared.FeatureOptions;

public class FeatureOptionSelector : ComponentBase, IDisposable
{
    [Inject]
    private IRepository Repo { get; set; } = null!;
    [Inject]
    private IUserConfig UserConfig { get; set; } = null!;
    [Inject]
    private IJsMethods Js { get; set; } = null!;
    [Inject]
    private IApplicationState AppState { get; set; } = null!;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (AppState.Features == null)
            return;

        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "toolbar-container");
        builder.AddAttribute(2, "style", "grid-row:1; grid-column:1;");
        builder.OpenComponent<FeatureOptionToolbar>(3);
        builder.AddAttribute(4, "SetDefaults", new Action(SetDefaults));
        builder.AddAttribute(5, "Clear", new Action(Clear));
        builder.CloseComponent();
        builder.CloseElement();

        builder.OpenElement(7, "div");
        builder.AddAttribute(8, "id", "featureOptionSelector");
        builder.AddAttribute(9, "style", "grid-row:2; grid-column:1; display:grid; grid-template-rows:min-content auto; grid-template-columns:min-content; width:100%; height:100%;");

        builder.OpenElement(10, "div");
        builder.AddAttribute(11, "style", "grid-row:1; grid-column:1; padding:.25rem;");
        builder.OpenComponent<SwitchButton>(12);
        builder.AddAttribute(13, "Text", "MP Values");
        // Passed as a delegate so the switch reads the current state each time it renders.
        builder.AddAttribute(14, "SwitchOnCondition", new Func<bool>(() => AppState.MilepostValuesVisible));
        builder.AddAttribute(15, "OnClick", new Action<MouseEventArgs>(e => AppState.MilepostValuesVisible = !AppState.MilepostValuesVisible));
        builder.CloseComponent();
        builder.CloseElement();

        builder.OpenElement(17, "div");
        builder.AddAttribute(18, "style", "grid-row:2; grid-column:1; overflow-y:auto;");
        foreach (var feature in AppState.Features)
        {
            builder.OpenComponent<FeatureOptionToggleButton>(19);
            builder.AddAttribute(20, "Feature", feature);
            builder.AddAttribute(21, "FeatureOptionVisibilityChanged", EventCallback.Factory.Create<FeatureOptionDto>(this, OnFeatureOptionVisibilityChanged));
            builder.AddAttribute(22, "FeatureOptionPlotMapGpsChanged", EventCallback.Factory.Create<FeatureOptionDto>(this, OnFeatureOptionPlotMapGpsChanged));
            builder.CloseComponent();
        }
        builder.CloseElement();

        builder.CloseElement();
    }

    private void SetDefaults()
    {
        foreach (var feature in AppState.Features)
            (feature.IsVisible, feature.PlotMapGps) = (FeatureUtils.DefaultFeatureIds.Contains(feature.FeatureId), false);
        AppState.MilepostValuesVisible = true;
        StateHasChanged();
    }

    private void Clear()
    {
        foreach (var feature in AppState.Features)
            (feature.IsVisible, feature.PlotMapGps) = (false, false);
        StateHasChanged();
    }

    /// <summary>
    /// Maps a feature id to a map layer name and colour, then matches the map to the feature's
    /// state. For example, "curb_ramp_left" maps to layer "da_curb_ramp_left" in orange. An
    /// unmapped id returns before any map call, including the highlight.
    /// </summary>
    private async Task ConfigureFeatureLayer(FeatureOptionDto feature)
    {
        var (layerName, color) = feature.FeatureId switch
        {
            "curb" => ("v4MMS_da_curb_dv", "#70A3CC"),
            "curb_ramp_left" or "curb_ramp_right" => ("da_" + feature.FeatureId, "#FFA500"),
            "guiderail" => ("v4MMS_da_guiderail_dv", "#800000"),
            "attenuators" => ("v4MMS_da_attenuator_dv", "#FFFF00"),
            "inlet" => ("V4MMS_da_inlet_dv", "#A9A9A9"),
            "island" => ("v4MMS_da_island_pave_dv", "#00008B"),
            "manhole" => ("v4MMS_da_manhole_dv", "#FFFFFF"),
            "noisebarrier" => ("v4MMS_da_noisewall_dv", "#FB48C4"),
            "sidewalk" => ("v4MMS_da_sidewalk_dv", "#D3D3D3"),
            "sign" => ("v4MMS_da_sign", "#00ff00"),
            _ => ((string?)null, (string?)null)
        };
        if (layerName == null)
            return;
        // A layer is fetched only when the feature is both visible and plotted. The GPS query
        // covers the selected segment's SRI and milepost range, and an empty result removes the
        // layer.
        if (feature.IsVisible && feature.PlotMapGps)
        {
            var features = await Repo.GetFeatureGps(layerName, AppState.SelectedSegment!.Sri, AppState.SelectedSegment.MpStart, AppState.SelectedSegment.MpEnd);
            if (features.Any())
                await Js.Site.LoadFeatureLayer(features, layerName, color);
            else
                await Js.Site.RemoveFeatureLayer(layerName);
        }
        else
            await Js.Site.RemoveFeatureLayer(layerName);

        // Reapplies the highlight for the selected feature image after the layer change. If no
        // image is selected, it passes null coordinates.
        Js.Site.SelectedMapFeatureHilite(AppState.SelectedFeatureImage?.LatStart, AppState.SelectedFeatureImage?.LonStart);
    }

    private async void OnFeatureOptionVisibilityChanged(FeatureOptionDto feature)
    {
        await ConfigureFeatureLayer(feature);
    }

    private async void OnFeatureOptionPlotMapGpsChanged(FeatureOptionDto feature)
    {
        await ConfigureFeatureLayer(feature);
    }

    /// <summary>
    /// Runs after each sheet load so visible features have their map layers rebuilt for the newly
    /// selected segment. Features are handled one at a time, each awaited in turn.
    /// </summary>
    private async void OnSheetLoaded(object? sender, EventArgs e)
    {
        foreach (var feature in AppState.Features.Where(v1 => v1.IsVisible))
            await ConfigureFeatureLayer(feature);
        StateHasChanged();
    }

    private void OnMilepostValuesVisibilityChanged(object? sender, EventArgs? e)
    {
        // When values are turned off, one call with a null feature is made. When turned on, one
        // call is made per visible feature.
        if (!AppState.MilepostValuesVisible)
            Js.Site.SetMilepostValuesVisibility(AppState.MilepostValuesVisible, false, (string?)null);
        else if (AppState.Features != null)
            foreach (var feature in AppState.Features.Where(v1 => v1.IsVisible))
                Js.Site.SetMilepostValuesVisibility(AppState.MilepostValuesVisible, false, feature);
    }

    private void OnFeatureSelectorVisibilityChanged(object? sender, EventArgs e) => StateHasChanged();

    protected override async Task OnInitializedAsync()
    {
        // The feature options are fetched before waiting for user config, so that the defaults
        // below can be based on this list. A failed request gives an empty list.
        var features = (await Repo.GetFeatureOptions()).GetSuccessfulReturnValueOrDefault() ?? Enumerable.Empty<FeatureOptionDto>();
        // Waiting for user config ensures SettingsLoadedFromLocalStorage and HiddenFeatures hold
        // their loaded values before they are read.
        await UserConfig.Initialization;

        if (!UserConfig.SettingsLoadedFromLocalStorage)
        {
            // Only on a first run without stored settings: every feature outside DefaultFeatureIds
            // is recorded as hidden.
            foreach (var feature in features.Where(v1 => !FeatureUtils.DefaultFeatureIds.Contains(v1.FeatureId)))
                UserConfig.Settings.HiddenFeatures.Add(feature.FeatureId);

            AppState.MilepostValuesVisible = true;
        }

        AppState.Features = features;
        foreach (var feature in AppState.Features.Where(v1 => UserConfig.Settings.HiddenFeatures.Contains(v1.FeatureId)))
            feature.IsVisible = false;

        // Wrapping the id in slashes matches whole entries only. "curb" matches "/curb/", but an
        // id like "ramp" does not match inside "/curb_ramp_left/". These are the same ids that
        // ConfigureFeatureLayer maps to layers.
        foreach (var feature in AppState.Features.Where(v1 => "/curb/curb_ramp_left/curb_ramp_right/guiderail/attenuators/inlet/island/manhole/noisebarrier/sidewalk/sign/".Contains($"/{v1.FeatureId}/")))
            feature.HasImagery = true;
    }

    protected override void OnInitialized()
    {
        AppState.MilepostValuesVisibilityChanged += OnMilepostValuesVisibilityChanged;
        AppState.FeatureSelectorVisibilityChanged += OnFeatureSelectorVisibilityChanged;
        AppState.SheetLoaded += OnSheetLoaded;
    }

    public void Dispose()
    {
        AppState.MilepostValuesVisibilityChanged -= OnMilepostValuesVisibilityChanged;
        AppState.FeatureSelectorVisibilityChanged -= OnFeatureSelectorVisibilityChanged;
        AppState.SheetLoaded -= OnSheetLoaded;
    }
}
