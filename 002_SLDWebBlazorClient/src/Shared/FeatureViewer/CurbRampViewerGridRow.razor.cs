/*
 * Renders one table row for a curb ramp in a grid of ramps. Selection state lives in the parent:
 * it arrives only through IsSelected, and a click on the row hands the ramp back through
 * SelectionChanged. The first cell holds the location text, and each of the eight inspection flags
 * that follow is drawn by its own CheckOrBlank component.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using SLDWebBlazor.Client.Services;
using SLDWebBlazor.Client.Shared.Widgets;
using SLDWebBlazor.Shared.Dtos;

namespace SLDWebBlazor.Client.Shared.FeatureViewer
{
    public class CurbRampViewerGridRow : ComponentBase, IDisposable
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Sequence numbers are fixed literals so Blazor's diff can match each node across
            // renders, so keep them unique and increasing when adding cells.
            builder.OpenElement(0, "tr");
            // A null value makes Blazor omit the attribute, so unselected rows carry no class at
            // all.
            builder.AddAttribute(1, "class", IsSelected ? "active" : null);
            // Sends the ramp itself as sender with EventArgs.Empty. The row does not change
            // IsSelected on its own; it is highlighted only when the parent passes true back in.
            builder.AddAttribute(2, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this,
                () => SelectionChanged.Invoke(CurbRamp, EventArgs.Empty)));
            // The ramp id appears as the row's hover tooltip.
            builder.AddAttribute(3, "title", CurbRamp.CurbRampId);

            builder.OpenElement(4, "td");
            builder.AddContent(5, CurbRamp.LocationDescription);
            builder.CloseElement();

            // Each flag uses two sequence numbers, one for the component and one for its Value
            // attribute.
            builder.OpenComponent<CheckOrBlank>(6);
            builder.AddAttribute(7, "Value", CurbRamp.Existing);
            builder.CloseComponent();

            builder.OpenComponent<CheckOrBlank>(8);
            builder.AddAttribute(9, "Value", CurbRamp.DetectableWarningSurface);
            builder.CloseComponent();

            builder.OpenComponent<CheckOrBlank>(10);
            builder.AddAttribute(11, "Value", CurbRamp.FlushWithGutter);
            builder.CloseComponent();

            builder.OpenComponent<CheckOrBlank>(12);
            builder.AddAttribute(13, "Value", CurbRamp.FlushWithStreet);
            builder.CloseComponent();

            builder.OpenComponent<CheckOrBlank>(14);
            builder.AddAttribute(15, "Value", CurbRamp.LandingNeedeed);
            builder.CloseComponent();

            builder.OpenComponent<CheckOrBlank>(16);
            builder.AddAttribute(17, "Value", CurbRamp.LandingMeetsWidth);
            builder.CloseComponent();

            builder.OpenComponent<CheckOrBlank>(18);
            builder.AddAttribute(19, "Value", CurbRamp.RampMeetsWidth);
            builder.CloseComponent();

            builder.OpenComponent<CheckOrBlank>(20);
            builder.AddAttribute(21, "Value", CurbRamp.RampAlignsWithCrosswalk);
            builder.CloseComponent();

            builder.CloseElement();
        }

        /// <summary>
        /// Required, because BuildRenderTree dereferences it with no null check.
        /// </summary>
        [Parameter]
        public CurbRampFeatureImageDto CurbRamp { get; set; } = default!;

        [Parameter]
        public Action<object, EventArgs> SelectionChanged { get; set; } = default!;

        [Parameter]
        public bool IsSelected { get; set; } = default!;

        [Inject]
        private IRepository Repo { get; set; } = default!;

        [Inject]
        private IUserConfig UserConfig { get; set; } = default!;

        [Inject]
        private IJsMethods Js { get; set; } = default!;

        [Inject]
        private IApplicationState AppState { get; set; } = default!;

        public void Dispose()
        {
            
        }
    }
}
