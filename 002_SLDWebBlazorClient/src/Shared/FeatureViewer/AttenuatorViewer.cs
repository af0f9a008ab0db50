/*
 * Shows one impact attenuator's details next to its feature image, with buttons to step to the
 * prior or next attenuator. OnParametersSetAsync loads the attenuator and its image using
 * AttenuatorId and the segment selected in the shared application state. The render draws nothing
 * until both have loaded. Navigation swaps both in place and writes the new image and feature
 * detail back into the shared state. The extension class builds the map link and the Lat, Long
 * table row.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using SLDWebBlazor.Client.Services;
using SLDWebBlazor.Client.Utils;
using SLDWebBlazor.Shared.Dtos;
using SLDWebBlazor.Shared.Utils;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace SLDWebBlazor.Client.Shared.FeatureViewer;

public static class FeatureExtensions
{
    /// <summary>
    /// Builds a maps query from the start point only. For example, LatStart 47.1 and LonStart
    /// -122.3 give q=47.1,-122.3.
    /// </summary>
    public static string GetGoogleLink(this GenericFeatureDto feature)
    {
        var coordinate = $"{feature.LatStart},{feature.LonStart}";
        return $"https://www.google.com/maps/?q={coordinate}&t=k";
    }
    /// <summary>
    /// Same body as the overload above. This is the overload that LatLongTableRowHtml calls.
    /// </summary>
    public static string GetGoogleLink(this IFeatureDto feature)
    {
        var coordinate = $"{feature.LatStart},{feature.LonStart}";
        return $"https://www.google.com/maps/?q={coordinate}&t=k";
    }

    /// <summary>
    /// MarkupString makes Blazor insert the string as HTML instead of text, so the row becomes real
    /// tr and td elements inside the caller's tbody.
    /// </summary>
    public static MarkupString LatLongTableRowHtml(this IFeatureDto feature)
    {
        var content = (
             $@"
                <tr>
                    <td>Lat, Long</td>
                    <td><a href='{GetGoogleLink(feature)}' target='_blank'>{feature.LatStart}, {feature.LonStart}</a></td>
                </tr>
            ");
        return new MarkupString(content);
    }
}
public class AttenuatorViewer : FeatureViewerBase<AttenuatorDto>, IDisposable
{
    [Inject] private IRepository Repo { get; set; }
    [Inject] private IUserConfig UserConfig { get; set; }
    [Inject] private IJsMethods Js { get; set; }
    [Inject] private IApplicationState AppState { get; set; }

    [Parameter]
    public int AttenuatorId { get; set; }

    /// <summary>
    /// Null until loaded. BuildRenderTree checks this and the image field below before drawing
    /// anything.
    /// </summary>
    private AttenuatorDto Attenuator { get; set; }
    private AttenuatorFeatureImageDto AttenuatorFeatureImage { get; set; }

    /// <summary>
    /// These adapt the MouseEventArgs callback signature to the shared navigation method.
    /// </summary>
    private void OnNextAttenuator(MouseEventArgs e) { NavigateToAdjacentAttenuator(true); }
    private void OnPriorAttenuator(MouseEventArgs e) { NavigateToAdjacentAttenuator(false); }
    /// <summary>
    /// The click handlers call this without awaiting it, so Blazor's automatic re-render runs
    /// before the awaits below complete.
    /// </summary>
    private async void NavigateToAdjacentAttenuator(bool next)
    {
        var nextAttenuator = await NavigateToAdjacentFeature(next, Attenuator);
        // A null result means there is no attenuator in that direction. A message is shown and the
        // current attenuator stays on screen.
        if (nextAttenuator == null)
        {
            ShowRouteExtentMessage("Impact Attenuator", next);
            return;
        }

        Attenuator = nextAttenuator;
        // Keeps the parameter property in step with the shown attenuator so the image lookup below
        // uses the new id. Setting it here does not rerun OnParametersSetAsync.
        AttenuatorId = Attenuator.AttenuatorId;

        var attenuatorFeatureImageResponse = await Repo.GetAttenuatorFeatureImage(AttenuatorId, AppState.SelectedSegment.Sri);
        AttenuatorFeatureImage = attenuatorFeatureImageResponse.GetSuccessfulReturnValueOrDefault();
        AppState.SelectedFeatureImage = AttenuatorFeatureImage;

        // Finds the feature-type key whose name is "Attenuator". Single throws if no entry matches
        // or if more than one does.
        var attenuatorKVP = FeatureUtils.FeatureTypeNameMap.Single(v1 => v1.Value == "Attenuator");
        AppState.SelectedFeatureDetail = new FeatureDetailDto { FeatureDetailId = Attenuator.AttenuatorId, Type = attenuatorKVP.Key };

        // Needed because of the unawaited call noted above; without it the new attenuator would
        // not appear until some later render.
        StateHasChanged();
    }

    /// <summary>
    /// These four overrides forward to the matching repository queries for attenuators in the given
    /// segment.
    /// </summary>
    protected override async Task<IRepositoryResponse<AttenuatorDto>> GetNext(SLDSegmentDto segment, AttenuatorDto dto) =>
        await Repo.GetNextAttenuator(segment, dto);
    protected override async Task<IRepositoryResponse<AttenuatorDto>> GetPrior(SLDSegmentDto segment, AttenuatorDto dto) =>
        await Repo.GetPriorAttenuator(segment, dto);
    protected override async Task<IRepositoryResponse<AttenuatorDto>> GetFirst(SLDSegmentDto segment, AttenuatorDto dto) =>
        await Repo.GetFirstAttenuator(segment, dto);
    protected override async Task<IRepositoryResponse<AttenuatorDto>> GetLast(SLDSegmentDto segment, AttenuatorDto dto) =>
        await Repo.GetLastAttenuator(segment, dto);

    /// <summary>
    /// Runs on first load and whenever the parent passes new parameters, each time making two
    /// repository calls against AppState.SelectedSegment.
    /// </summary>
    protected override async Task OnParametersSetAsync()
    {
        var attenuatorResponse = await Repo.GetAttenuator(AppState.SelectedSegment, AttenuatorId);
        Attenuator = attenuatorResponse.GetSuccessfulReturnValueOrDefault();

        var attenuatorFeatureImageResponse = await Repo.GetAttenuatorFeatureImage(AttenuatorId, AppState.SelectedSegment.Sri);
        AttenuatorFeatureImage = attenuatorFeatureImageResponse.GetSuccessfulReturnValueOrDefault();
        AppState.SelectedFeatureImage = AttenuatorFeatureImage;
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Renders nothing if either lookup produced null, for example while loading.
        if (Attenuator == null || AttenuatorFeatureImage == null)
        {
            return;
        }

        // Sequence numbers are fixed literals so Blazor can match elements between renders. They
        // must stay constant and unique within this method.
        builder.OpenComponent<FeatureImageViewer>(0);
        builder.AddAttribute(1, "OnPriorFeature", EventCallback.Factory.Create<MouseEventArgs>(this, OnPriorAttenuator));
        builder.AddAttribute(2, "OnNextFeature", EventCallback.Factory.Create<MouseEventArgs>(this, OnNextAttenuator));
        builder.AddAttribute(3, "SelectedFeature", AttenuatorFeatureImage);
        builder.AddAttribute(4, "Title", "Impact Attenuator");
        // The details card is passed to FeatureImageViewer as its ChildContent.
        builder.AddAttribute(5, "ChildContent", (RenderFragment)(content => {
            content.OpenElement(6, "div");
            content.AddAttribute(7, "style", "flex-grow:1;");
            content.OpenElement(8, "div");
            content.AddAttribute(9, "class", "card");
            content.AddAttribute(10, "style", "height:100%;");
            content.OpenElement(11, "div");
            content.AddAttribute(12, "class", "card-body");
            content.OpenElement(13, "div");
            content.AddAttribute(14, "class", "feature-summary");
            content.OpenElement(15, "table");
            content.AddAttribute(16, "class", "table table-sm table-borderless");
            content.OpenElement(17, "tbody");
            content.OpenElement(18, "tr");
            content.AddMarkupContent(19, "<td>SRI</td>\r\n                                ");
            content.OpenElement(20, "td");
            content.AddContent(21, Attenuator.ParentSri);
            content.CloseElement();
            content.CloseElement();
            content.AddMarkupContent(22, "\r\n                            ");
            content.OpenElement(23, "tr");
            content.AddMarkupContent(24, "<td>Milepost</td>\r\n                                ");
            content.OpenElement(25, "td");
            // A missing milepost is shown as the default value of its underlying type instead of
            // an empty cell.
            content.AddContent(26, Attenuator.ParentMpStart.GetValueOrDefault());
            content.CloseElement();
            content.CloseElement();
            content.AddMarkupContent(27, "\r\n                            ");
            // The Lat, Long row arrives as prebuilt markup, placed between the Milepost and
            // Location rows.
            content.AddContent(28, Attenuator.LatLongTableRowHtml());
            content.AddMarkupContent(29, "\r\n                            ");
            content.OpenElement(30, "tr");
            content.AddMarkupContent(31, "<td>Location</td>\r\n                                ");
            content.OpenElement(32, "td");
            content.AddContent(33, Attenuator.LocationDesc);
            content.CloseElement();
            content.CloseElement();
            // Closes the first tbody and table. The second table holds the type, damage and date.
            content.CloseElement();
            content.CloseElement();
            content.AddMarkupContent(34, "\r\n                    ");
            content.OpenElement(35, "table");
            content.AddAttribute(36, "class", "table table-sm table-borderless");
            content.OpenElement(37, "tbody");
            content.OpenElement(38, "tr");
            content.AddMarkupContent(39, "<td>Type</td>\r\n                                ");
            content.OpenElement(40, "td");
            content.AddContent(41, Attenuator.Type);
            content.CloseElement();
            content.CloseElement();
            content.AddMarkupContent(42, "\r\n                            ");
            content.OpenElement(43, "tr");
            content.AddMarkupContent(44, "<td>Collision Damage</td>\r\n                                ");
            content.OpenElement(45, "td");
            content.AddContent(46, Attenuator.CollisionDamage);
            content.CloseElement();
            content.CloseElement();
            content.AddMarkupContent(47, "\r\n                            ");
            content.OpenElement(48, "tr");
            content.AddMarkupContent(49, "<td>Date</td>\r\n                                ");
            content.OpenElement(50, "td");
            // The date comes from the image's PointTime, not from the attenuator record.
            content.AddContent(51, TypeUtils.MonthAndYear(AttenuatorFeatureImage.PointTime));
            content.CloseElement();
            content.CloseElement();
            // These six closes end the tbody, the table and the four divs opened at the top of the
            // fragment, in reverse order.
            content.CloseElement();
            content.CloseElement();
            content.CloseElement();
            content.CloseElement();
            content.CloseElement();
            content.CloseElement();
        }
        ));
        builder.CloseComponent();
    }

    /// <summary>
    /// Holds no resources, so there is nothing to release.
    /// </summary>
    public void Dispose()
    {
    }
}
