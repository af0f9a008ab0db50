using SLDWebBlazor.Client.Dtos;
using SLDWebBlazor.Shared.Dtos;
using Microsoft.JSInterop;

namespace SLDWebBlazor.Client.Services;
/// <summary>
/// Thin wrapper over page-script calls; most methods start the call and return without awaiting, so
/// a failure in the script is not seen by the caller.
/// </summary>
public class SiteJs : JsMethodsBase
{
    private IJsMethods Js { get; }

    internal SiteJs(IJSRuntime jsr, IJsMethods jsMethods) : base(jsr)
    {
        Js = jsMethods;
    }

    /// <summary>
    /// Highlights the selected feature.
    /// </summary>
    /// <remarks>
    /// Call this anytime the selected feature changes.
    /// Also call this when the selected feature is first loaded, or when SVG loads.
    /// </remarks>
    public void SelectedFeatureHilite(long featureId, string featureType, bool isLinearFeature, decimal xOffset, decimal yOffset, decimal radius)
    {
        // Discarding the task lets this run from synchronous render code, but the caller cannot
        // know when the hilite is drawn or whether the script failed.
        var _ = InvokeVoidAsync("SvgComponents.Features.hiliteFeature", featureId, featureType, isLinearFeature,
            xOffset, yOffset, radius);
    }

    /// <summary>
    /// Removes the hilite on the selected feature.
    /// </summary>
    /// <remarks>
    /// Call this anytime the selected feature is removed (eg. nulled).
    /// </remarks>
    public void RemoveSelectedFeatureHilite()
    {
        // Calling the same script function with no arguments is what clears the hilite, so the
        // script must treat missing arguments as "remove".
        var _ = InvokeVoidAsync("SvgComponents.Features.hiliteFeature");
    }

    /// <summary>
    /// Highlights the selected mapFeature.
    /// </summary>
    /// <remarks>
    /// Call this anytime the selected feature changes.
    /// Also call this when the selected feature is first loaded.
    /// </remarks>
    public void SelectedMapFeatureHilite(decimal? lat, decimal? lon)
    {
        // Both values may be null when the selected map feature has no location; they are passed
        // through unchanged.
        var _ = InvokeVoidAsync("SvgComponents.Map.hiliteMapFeature", lat, lon);
    }

    /// <summary>
    /// Resizes the columns of the Feature Viewer rendered with the Summary tab selected.
    /// Handles overlap issues on tablet and mobile screens.
    /// </summary>
    public void ResizeFeatureViewerSummaryColumns()
    {
        var _ = InvokeVoidAsync("SiteComponents.Utils.resizeFeatureViewerSummaryColumns");
    }

    /// <summary>
    /// Sets whether the supplied feature is visible.
    /// </summary>
    public void SetFeatureVisibility(FeatureOptionDto feature, bool useBuffer)
    {
        // Only the DTO's FeatureId and IsVisible are used, so the DTO must already hold the wanted
        // visibility before this call.
        SetFeatureVisibility(feature.FeatureId, feature.IsVisible, useBuffer);
    }

    /// <summary>
    /// Sets whether the feature with the specified featureId visible
    /// </summary>
    public void SetFeatureVisibility(string featureId, bool visible, bool useBuffer)
    {
        var _ = InvokeVoidAsync("SvgComponents.Features.setFeatureVisibility", featureId, visible, useBuffer);
    }

    /// <summary>
    /// Sets whether the milepost values of supplied feature are visible.
    /// </summary>
    public void SetMilepostValuesVisibility(bool milepostValuesVisible, bool useBuffer, FeatureOptionDto feature)
    {
        SetMilepostValuesVisibility(milepostValuesVisible, useBuffer, feature.FeatureId);
    }

    /// <summary>
    /// Sets whether the specified feature's milepost values are visible
    /// </summary>
    public void SetMilepostValuesVisibility(bool milepostValuesVisible, bool useBuffer, string? featureId = default)
    {
        // A null featureId is passed to the script as is, so one call can target no single
        // feature.
        var _ = InvokeVoidAsync("SvgComponents.Features.setMilepostValuesVisibility", milepostValuesVisible, useBuffer, featureId);
    }

    /// <summary>
    /// Shows the loading indicator on the Sheet View (if requested).
    /// </summary>
    /// <remarks>
    /// SheetView component must call this with false when complete.
    /// </remarks>
    public void ShowSheetLoadingIndicator(bool show)
    {
        // Each call maps to either the show or the hide script, so a show must be paired with a
        // later call with false or the indicator stays up.
        if (show)
        {
            var _ = InvokeVoidAsync("SiteComponents.SheetView.showSheetViewLoading");
        }
        else
        {
            var _ = InvokeVoidAsync("SiteComponents.SheetView.hideSheetViewLoading");
        }
    }

    /// <summary>
    /// Removes all popovers created by the SVGViewer
    /// </summary>
    public void RemoveAllPopovers()
    {
        try
        {
            // The catch only sees exceptions thrown while starting the call; a failure inside the
            // unawaited task is not caught here.
            var _ = InvokeVoidAsync("SiteComponents.Utils.removeAllPopovers");
        }
        catch (Exception)
        {
            //Swallow exceptions since we are simply cleaning up popovers.
        }
    }

    /// <summary>
    /// Moves the SVGImage from its buffer into view.
    /// </summary>
    public void MoveSVGFromBuffer()
    {
        var _ = InvokeVoidAsync("SvgComponents.Utils.moveSVGFromBuffer");
    }

    /// <summary>
    /// Gets the url of the current SVGImage
    /// </summary>
    public async Task<string?> GetCurrentSVGUrl()
    {
        // Awaited because a value is needed; null comes back when the script returns no url.
        return await InvokeAsync<string?>("SvgComponents.Utils.getCurrentSVGUrl");
    }

    /// <summary>
    /// Opens a magnifier for the target.
    /// </summary>
    public void OpenMagnifier(string targetSelector, decimal magnification, string scrollerSelector)
    {
        var _ = InvokeVoidAsync("MagnifierComponents.Magnify.openMagnifier", targetSelector, magnification, scrollerSelector);
    }

    /// <summary>
    /// Enables or disables svg-pan-zoom on the SVGImage in the SheetView along with the zoom in/zoom out/reset controls.
    /// </summary>
    public void ConfigureSheetViewPanAndZoom(bool enable)
    {
        var _ = InvokeVoidAsync("SvgComponents.Utils.configureSheetViewPanAndZoom", enable);
    }

    #region Map Methods
    /// <summary>
    /// Initializes the map component.
    /// </summary>
    public void InitMap()
    {
        var _ = InvokeVoidAsync("SvgComponents.Map.initSvgMap");
    }

    /// <summary>
    /// Changes the basemap of the map component.
    /// </summary>
    public void ChangeBasemap(BasemapDto basemap)
    {
        // The basemap type goes across as its enum name text, so renaming an enum member changes
        // what the script receives.
        var _ = InvokeVoidAsync("SvgComponents.Map.changeBasemap", basemap.Value, basemap.Type.ToString());
    }

    /// <summary>
    /// Loads the segment depicted by the map and syncs the map's view to the current segment.
    /// </summary>
    public void LoadMap(SLDSegmentDto? segment)
    {
        // With a null segment all four arguments are null, so the script gets a call with no
        // segment data.
        var _ = InvokeVoidAsync("SvgComponents.Map.loadSvgMap", segment?.Sri, segment?.MpStart, segment?.MpEnd, segment?.Rotation);
    }

    /// <summary>
    /// Loads the supplied IFeatures into a featureLayer on the map.
    /// </summary>
    /// <param name="features">List of features to be loaded onto the map.</param>
    /// <param name="name">Name of the feature layer group in the map.</param>
    /// <param name="color">Color of the feature layer within the map.</param>
    public async Task<bool> LoadFeatureLayer(IEnumerable<IFeatureDto> features, string name, string color)
    {
        // The features are serialized by JS interop, so only properties visible through the
        // serializer reach the script.
        return await InvokeAsync<bool>("SvgComponents.Map.loadFeatureLayer", features, name, color);
    }

    /// <summary>
    /// Removes the featureGroup in Leaflet Map that has the supplied name
    /// </summary>
    /// <param name="name">Name of the feature layer to be removed.</param>
    public async Task<bool> RemoveFeatureLayer(string name)
    {
        return await InvokeAsync<bool>("SvgComponents.Map.removeFeatureLayer", name);
    }

    /// <summary>
    /// Plots the latitude and longitude of a lat/lon destination onto a new layer within the map.  This layer
    /// is expected to contain a single element.
    /// </summary>
    public async Task<bool> LoadLatLongLayer(GeoLocatorDescriptorDto descriptor)
    {
        return await InvokeAsync<bool>("SvgComponents.Map.loadLatLongLayer", descriptor);
    }

    /// <summary>
    /// Removes the layer generated by LoadLatLongLayer, or does nothing if it does not exist.
    /// </summary>
    public void RemoveLatLongLayer()
    {
        var _ = InvokeVoidAsync("SvgComponents.Map.removeLatLongLayer");
    }
    #endregion

    /// <summary>
    /// Creates a printable format for the supplied url and dimmensions.
    /// </summary>
    public void CreatePrintableSheet(string url, decimal width, decimal height)
    {
        var _ = InvokeVoidAsync("SvgComponents.Utils.createPrintableSheet", url, width, height);
    }

    /// <summary>
    /// Creates a printable format for the supplied url and feature layout.
    /// </summary>
    public void CreatePrintableFeature(string url, FeatureLayoutDto featureLayout)
    {
        var _ = InvokeVoidAsync("SvgComponents.Utils.createPrintableFeature", url, featureLayout);
    }

    /// <summary>
    /// Sets the deep linking for the supplied sri and optionally the supplied mpStart.  Uses the history API
    /// </summary>
    public void SetDeepLink(SLDSegmentDto? segment) =>
        SetDeepLink(segment?.Sri, segment?.MpStart, segment?.Scale);

    void SetDeepLink(string? sri, decimal? mpStart, int? scale)
    {
        var _ = InvokeVoidAsync("SiteComponents.Utils.setDeepLink", sri, mpStart, scale);
    }

    /// <summary>
    /// Scroll the route menu into view if the selected route is off screen.
    /// </summary>
    public void ScrollSelectedRouteIntoViewIfNecessary()
    {
        var _ = InvokeVoidAsync("SiteComponents.Utils.scrollSelectedRouteIntoViewIfNecessary");
    }

    public void SetRoadSymbology(string color, string symbol, double opacity, int size)
    {
        // This call's task is neither kept nor awaited, so script errors here go unobserved.
        InvokeVoidAsync("SvgComponents.Map.updateSymbology", color, symbol, opacity, size);
    }
}
