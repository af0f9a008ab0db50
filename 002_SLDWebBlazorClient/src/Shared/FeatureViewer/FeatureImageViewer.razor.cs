using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using SLDWebBlazor.Shared.Dtos;

namespace SLDWebBlazor.Client.Shared.FeatureViewer;

/// <summary>
/// The common frame of the feature viewers: title, prior/next buttons, the photo and the viewer's
/// summary tables.
/// </summary>
public partial class FeatureImageViewer
{
    [Parameter] public EventCallback<MouseEventArgs> OnPriorFeature { get; set; }
    [Parameter] public EventCallback<MouseEventArgs> OnNextFeature { get; set; }
    [Parameter] public IImageProperties SelectedFeature { get; set; }
    [Parameter] public string Title { get; set; }
    [Parameter] public RenderFragment ChildContent { get; set; }
}
