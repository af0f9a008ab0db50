/*
 * Shows one inlet's summary next to its single feature image inside a FeatureImageViewer, and lets
 * the user step to the prior or next inlet. OnParametersSetAsync loads the inlet and its image for
 * the segment selected in AppState, and publishes that image as the selected one. BuildRenderTree
 * waits until both are loaded. Prior and next clicks go through the base class's
 * NavigateToAdjacentFeature, and the four Get overrides supply the repository's inlet lookups.
 * After a successful step, the image and feature detail in AppState are replaced and the component
 * re-renders.
 */
using System;
using SLDWebBlazor.Shared.Dtos;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using SLDWebBlazor.Client.Utils;
using Microsoft.AspNetCore.Components.Web;
using System.Threading.Tasks;
using SLDWebBlazor.Client.Services;
using System.Linq;
using SLDWebBlazor.Shared.Utils;


namespace SLDWebBlazor.Client.Shared.FeatureViewer
{
    public class InletViewer : FeatureViewerBase<InletDto>, IDisposable
    {
        [Inject]
        IRepository Repo { get; set; }

		[Inject]
		IUserConfig UserConfig { get; set; }

        [Inject]
        IJsMethods Js { get; set; }

        [Inject]
        private IApplicationState AppState { get; set; }

        [Parameter]
        public int InletId { get; set; }

        private InletDto Inlet { get; set; }
        /// <summary>
        /// An inlet has exactly one image, which is held here and also copied into AppState as the
        /// selected image.
        /// </summary>
        private InletFeatureImageDto InletFeatureImage { get; set; }

        protected override void BuildRenderTree( RenderTreeBuilder builder )
        {
            // Both values come from async repository calls. Rendering is skipped while either is
            // null, which guards the member reads below.
            if( Inlet == null || InletFeatureImage == null )
            {
                return;
            }

            builder.OpenComponent<FeatureImageViewer>( 0 );
            // Creating the callback with `this` as receiver makes Blazor re-render after the
            // handler returns. That happens before the async navigation completes.
            builder.AddAttribute( 1, "OnPriorFeature", EventCallback.Factory.Create<MouseEventArgs>( this, OnPriorInlet ) );
            builder.AddAttribute( 2, "OnNextFeature", EventCallback.Factory.Create<MouseEventArgs>( this, OnNextInlet ) );
            builder.AddAttribute( 3, "SelectedFeature", InletFeatureImage );
            builder.AddAttribute( 4, "Title", "Inlet" );
            builder.AddAttribute( 5, "ChildContent", (RenderFragment)( content =>
            {
                content.OpenElement( 6, "div" );
                content.AddAttribute( 7, "style", "flex-grow:1;" );
                content.OpenElement( 8, "div" );
                content.AddAttribute( 9, "class", "card" );
                content.AddAttribute( 10, "style", "height:100%;" );
                content.OpenElement( 11, "div" );
                content.AddAttribute( 12, "class", "card-body" );
                content.OpenElement( 13, "div" );
                content.AddAttribute( 14, "class", "feature-summary" );

                content.OpenElement( 15, "table" );
                content.AddAttribute( 16, "class", "table table-sm table-borderless" );
                content.OpenElement( 17, "tbody" );
                AddSummaryRow( content, "SRI", Inlet.ParentSri );
                // Only the start milepost is shown, because an inlet is a point. A missing value
                // shows as its type's default.
                AddSummaryRow( content, "Milepost", Inlet.ParentMpStart.GetValueOrDefault() );
                content.AddContent( 18, FeatureExtensions.LatLongTableRowHtml( Inlet ) );
                AddSummaryRow( content, "Location", Inlet.LocationDesc );
                content.CloseElement();
                content.CloseElement();

                content.OpenElement( 19, "table" );
                content.AddAttribute( 20, "class", "table table-sm table-borderless" );
                content.OpenElement( 21, "tbody" );
                AddSummaryRow( content, "Clean", Inlet.Clean );
                AddSummaryRow( content, "Type", Inlet.Type );
                AddSummaryRow( content, "Bicycle Safe", Inlet.BicycleSafe );
                // The date is taken from the feature image, not from the inlet record.
                AddSummaryRow( content, "Date", TypeUtils.MonthAndYear( InletFeatureImage.PointTime ) );
                content.CloseElement();
                content.CloseElement();

                // These four closes end the flex-grow, card, card-body and feature-summary divs,
                // in reverse order of opening.
                content.CloseElement();
                content.CloseElement();
                content.CloseElement();
                content.CloseElement();
            } ) );
            builder.CloseComponent();
        }

        /// <summary>
        /// Writes a label cell and a value cell. The value is rendered as text, and null leaves the
        /// cell empty.
        /// </summary>
        private static void AddSummaryRow( RenderTreeBuilder builder, string label, object value )
        {
            builder.OpenElement( 0, "tr" );
            builder.OpenElement( 1, "td" );
            builder.AddContent( 2, label );
            builder.CloseElement();
            builder.OpenElement( 3, "td" );
            builder.AddContent( 4, value );
            builder.CloseElement();
            builder.CloseElement();
        }

        private void OnNextInlet( MouseEventArgs e )
        {
            NavigateToAdjacentInlet( true );
        }

        private void OnPriorInlet( MouseEventArgs e )
        {
            NavigateToAdjacentInlet( false );
        }

        /// <summary>
        /// Not awaited by the click handlers, so the closing StateHasChanged is what displays the
        /// loaded inlet.
        /// </summary>
        private async void NavigateToAdjacentInlet( bool next )
        {
            var inlet = await NavigateToAdjacentFeature( next, Inlet );
            // Null means no inlet exists further in the requested direction. The direction is
            // passed along for the message.
            if( inlet == null )
            {
                ShowRouteExtentMessage( "Inlet", next );
            }
            else
            {
                Inlet = inlet;
                // InletId is updated so the image lookup and any later OnParametersSetAsync use
                // the new inlet.
                InletId = Inlet.InletId;
                var inletFeatureImageResponse = await Repo.GetInletFeatureImage( InletId, AppState.SelectedSegment.Sri );
                InletFeatureImage = inletFeatureImageResponse.GetSuccessfulReturnValueOrDefault();
                // Publishing the image to AppState lets other components see the current
                // selection.
                AppState.SelectedFeatureImage = InletFeatureImage;

                // Single throws unless exactly one entry in the map is named "Inlet". Its key
                // becomes the detail type.
                var ft = FeatureUtils.FeatureTypeNameMap.Single( v1 => v1.Value == "Inlet" );

                AppState.SelectedFeatureDetail = new FeatureDetailDto() { FeatureDetailId = Inlet.InletId, Type = ft.Key };
                StateHasChanged();
            }
        }

		/// <summary>
		/// These overrides forward the segment and current inlet to the matching repository lookup
		/// and return the response as is.
		/// </summary>
		protected override async Task<IRepositoryResponse<InletDto>> GetNext( SLDSegmentDto segment, InletDto dto )
		{
			return await Repo.GetNextInlet( segment, dto );
		}

		protected override async Task<IRepositoryResponse<InletDto>> GetPrior( SLDSegmentDto segment, InletDto dto )
		{
			return await Repo.GetPriorInlet( segment, dto );
		}

		protected override async Task<IRepositoryResponse<InletDto>> GetFirst( SLDSegmentDto segment, InletDto dto )
		{
			return await Repo.GetFirstInlet( segment, dto );
		}

		protected override async Task<IRepositoryResponse<InletDto>> GetLast( SLDSegmentDto segment, InletDto dto )
		{
			return await Repo.GetLastInlet( segment, dto );
		}

		/// <summary>
		/// The image lookup reuses InletId and the selected segment's SRI, so it runs after the
		/// inlet fetch with the same inputs.
		/// </summary>
		protected override async Task OnParametersSetAsync()
		{
			var inletResponse = await Repo.GetInlet( AppState.SelectedSegment, InletId );
			Inlet = inletResponse.GetSuccessfulReturnValueOrDefault();
			var inletFeatureImageResponse = await Repo.GetInletFeatureImage( InletId, AppState.SelectedSegment.Sri );
			InletFeatureImage = inletFeatureImageResponse.GetSuccessfulReturnValueOrDefault();
			AppState.SelectedFeatureImage = InletFeatureImage;
		}

		public void Dispose()
		{
		}
	}
}
