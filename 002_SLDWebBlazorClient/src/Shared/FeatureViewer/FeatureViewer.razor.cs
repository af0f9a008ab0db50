/*
 * Handles the calls that page script makes into the feature panel through a .NET object reference.
 * Script can report the clicked feature detail, request a feature's attribute table as HTML, or
 * ask to open the nearest sheet. OnInitialized creates that reference and hands it to script, and
 * Dispose releases it along with the state subscription. The component re-renders whenever
 * AppState raises SelectedFeatureDetailChanged. The attribute table is built by reflection over
 * the GenericFeatureDto properties that survive a name filter, which is computed once and cached.
 */
using Microsoft.AspNetCore.Components;
using SLDWebBlazor.Client.Services;
using Microsoft.JSInterop;
using SLDWebBlazor.Shared.Dtos;
using SLDWebBlazor.Client.Dtos;
using System.Reflection;
using System.Text.Json;
using System.Net;

namespace SLDWebBlazor.Client.Shared.FeatureViewer;

public partial class FeatureViewer : IDisposable
{
    private IEnumerable<PropertyInfo> _genericFeatureProperties;
    private DotNetObjectReference<FeatureViewer> _dotNetHelper;

    [Parameter] public EventCallback<Microsoft.AspNetCore.Components.Web.MouseEventArgs> GridResizeHorzMouseMove { get; set; }
    [Parameter] public EventCallback<Microsoft.AspNetCore.Components.Web.PointerEventArgs> StartGridResizeHorz { get; set; }
    [Parameter] public EventCallback<Microsoft.AspNetCore.Components.Web.PointerEventArgs> EndGridResizeHorz { get; set; }

    [JSInvokable]
    public void SetSelectedFeatureDetail(string id, string type)
    {
        // A malformed id leaves featureDetailId at 0, so the selected detail gets FeatureDetailId 0
        // rather than an error.
        long.TryParse(id, out long featureDetailId);
        AppState.SelectedFeatureDetail = new FeatureDetailDto { FeatureDetailId = featureDetailId, Type = type };
    }

    [JSInvokable]
    public async Task<string?> GetGenericFeatureHtml(string id, string type)
    {
        var rows = new List<string>();

        // A non-numeric id leaves featureId at 0, and that 0 is still sent to the repository.
        int.TryParse(id, out int featureId);
        var generic = (await Repo.GetGenericFeature(type, featureId)).GetSuccessfulReturnValueOrDefault();
        // When the feature can't be loaded, script receives null instead of an empty table.
        if (generic is null)
        {
            return null;
        }

        rows.Add("<table><tbody>");

        foreach (var property in GenericFeatureProperties)
        {
            string label = property.Name;
            var value = property.GetValue(generic);
            // A property whose value is null produces no row at all.
            if (value is not null)
            {
                label =
                    label.Equals("MpStart") ? "Mp Start" :
                    label.Equals("MpEnd") ? "Mp End" :
                    label.Equals("InventoryDate") ? "Inventory Date" :
                    label.Equals("InventoryCrew") ? "Inventory Crew" :
                    label.Equals("DeviceType") ? "Device Type" :
                    label.Equals("MountingType") ? "Mounting Type" :
                    label.Equals("GroundTreatment") ? "Ground Treatment" :
                    label.Equals("LocalConnection") ? "Local Connection" :
                    label.Equals("LatStart") ? "Lat, Long" :
                    label;

                // LatStart's row shows both coordinates as one link, for example with the text
                // "45.1, -122.3". LonStart is filtered out of the property list, so the pair
                // appears only once.
                if (label.Equals("Lat, Long"))
                {
                    var link = generic.GetGoogleLink();
                    value = $"<a href='{WebUtility.HtmlEncode(link)}' target='_blank'>{WebUtility.HtmlEncode($"{generic.LatStart}, {generic.LonStart}")}</a>";
                }
                else
                {
                    // Values are HTML-encoded because each row is built as raw HTML text. Labels
                    // come from property names or the fixed mapping above, so they are used as
                    // they are.
                    value = WebUtility.HtmlEncode(value.ToString());
                }
                rows.Add($"<tr><td style='padding-right:15px;'>{label}</td><td>{value}</td></tr>");
            }
        }

        rows.Add("</tbody></table>");
        // The null separator joins the fragments with nothing between them.
        var table = string.Join(null, rows);

        var html = new FeatureHtmlDto { Table = table, Title = generic.TableName };
        // The serialized FeatureHtmlDto goes back to script as a string for it to parse.
        return JsonSerializer.Serialize(html);
    }

    [JSInvokable]
    public async void OpenSheet(string sri, decimal mp)
    {
        var segment = (await Repo.GetNearestSegment(sri, AppState.SelectedScale, mp)).GetSuccessfulReturnValueOrDefault();
        AppState.RaiseNavigateToNewSegment(this, new NavigateToNewSegmentEventArgs(segment));
    }

    private IEnumerable<PropertyInfo> GenericFeatureProperties
    {
        get
        {
            if (_genericFeatureProperties is null)
            {
                // GetProperties runs only once, but Where is deferred, so the name filter runs
                // again on each enumeration. Each name is wrapped in slashes so that only whole
                // names match, case-insensitively. For example, "LatEnd" is dropped while
                // "LatStart" is kept.
                _genericFeatureProperties = typeof(GenericFeatureDto).GetProperties().Where(v1 => !"/FeatureType/TableName/InventoryCrew/FeatureId/LonStart/LatEnd/LonEnd/".Contains($"/{v1.Name}/", StringComparison.OrdinalIgnoreCase));
            }
            return _genericFeatureProperties;
        }
    }

    protected override void OnInitialized()
    {
        AppState.SelectedFeatureDetailChanged += OnAppStateChanged;
        // The reference is stored in a field so that Dispose can release it. Script relies on it
        // to reach the JSInvokable methods above.
        Js.Native.InvokeVoidAsync("SvgComponents.Features.setFeatureDetailDotnetHelper", _dotNetHelper = DotNetObjectReference.Create(this));
    }
    public void Dispose()
    {
        // Unsubscribing stops AppState from calling StateHasChanged on a disposed component.
        AppState.SelectedFeatureDetailChanged -= OnAppStateChanged;
        _dotNetHelper?.Dispose();
    }

    private void OnAppStateChanged(object? sender, EventArgs e) => StateHasChanged();
}
