using System;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using SLDWebBlazor.Client.Services;
using SLDWebBlazor.Shared.Dtos;

namespace SLDWebBlazor.Client.Shared.SheetSelector
{
    public class SegmentPickerButton : ComponentBase, IDisposable
    {
        [Inject]
        private IUserConfig UserConfig { get; set; } = null!;

        [Inject]
        private IJsMethods Js { get; set; } = null!;

        [Inject]
        private IApplicationState AppState { get; set; } = null!;

        [Inject]
        private IRepository Repo { get; set; } = null!;

        /// <summary>
        /// Segment model object to pick.
        /// </summary>
        [Parameter]
        public SLDSegmentDto Segment { get; set; } = null!;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "button");
            builder.AddAttribute(1, "type", "button");
            // SLDSegmentDto's == compares category, SRI and mileposts, so a segment reloaded as a
            // new object is still shown as active.
            builder.AddAttribute(2, "class", "list-group-item list-group-item-action " + ((AppState.SelectedSegment == Segment) ? "active" : null));
            builder.AddAttribute(3, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => AppState.SelectedSegment = Segment));
            // Mileposts are shown with three decimals, for example 1.2 and 3.45678 as "1.200 -
            // 3.457", using culture group separators.
            builder.AddContent(4, $"{Segment.MpStart:n3} - {Segment.MpEnd:n3}");
            builder.CloseElement();
        }

        /// <summary>
        /// Method is used to dispose the component
        /// Zero function
        /// </summary>
        public void Dispose()
        {
        }
    }
}
