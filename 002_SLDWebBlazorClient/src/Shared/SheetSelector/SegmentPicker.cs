using System;
using System.Linq;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using SLDWebBlazor.Client.Services;
using SLDWebBlazor.Shared.Dtos;

namespace SLDWebBlazor.Client.Shared.SheetSelector
{
    /// <summary>
    /// Lists the segments in AppState ordered by MpStart and redraws whenever the segment list or
    /// the selection changes.
    /// </summary>
    public class SegmentPicker : ComponentBase, IDisposable
    {
        [Inject]
        private IUserConfig UserConfig { get; set; } = null!;

        [Inject]
        private IJsMethods Js { get; set; } = null!;

        [Inject]
        private IApplicationState AppState { get; set; } = null!;

        [Inject]
        private IRepository Repo { get; set; } = null!;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            if (this.AppState.Segments != null)
            {
                builder.OpenElement(0, "div");
                builder.AddAttribute(1, "id", "segmentPicker");
                builder.AddAttribute(2, "class", "list-group");
                // Ordering is done here on each render, so AppState.Segments may arrive in any
                // order.
                foreach (SLDSegmentDto segment in this.AppState.Segments.OrderBy(v1 => v1.MpStart))
                {
                    builder.OpenComponent<SegmentPickerButton>(3);
                    builder.AddAttribute(4, "Segment", segment);
                    builder.CloseComponent();
                }
                builder.CloseElement();
            }
        }

        /// <summary>
        /// Scrolls to the selected route in the list, if necessary.
        /// In other words, if it is not visible.
        /// </summary>
        protected override void OnAfterRender(bool firstRender)
        {
            // Runs after every render, not only the first, so a selection changed elsewhere is
            // scrolled into view as well.
            this.Js.Site.ScrollSelectedRouteIntoViewIfNecessary();
        }

        /// <summary>
        /// OnInitialized override to subscribe to events to cause render and refresh of data.
        /// </summary>
        protected override void OnInitialized()
        {
            this.AppState.SegmentsChanged += this.OnAppStateChanged;
            this.AppState.SelectedSegmentChanged += this.OnAppStateChanged;
        }

        private void OnAppStateChanged(object? sender, EventArgs e)
        {
            // Events may be raised outside this component's render cycle, so a render is requested
            // explicitly.
            this.StateHasChanged();
        }

        /// <summary>
        /// Method is used to dispose the component
        /// Unsubscribe from all events
        /// </summary>
        public void Dispose()
        {
            // Unsubscribing keeps the shared AppState from holding references to this disposed
            // component and calling StateHasChanged on it.
            this.AppState.SegmentsChanged -= this.OnAppStateChanged;
            this.AppState.SelectedSegmentChanged -= this.OnAppStateChanged;
        }
    }
}
