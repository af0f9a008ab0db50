/*
 * Shows one guiderail's summary next to its feature images inside a FeatureImageViewer, and lets
 * the user step to the prior or next guiderail. OnParametersSetAsync loads the guiderail and its
 * images for the segment selected in AppState, then selects the first image. BuildRenderTree draws
 * nothing until both are loaded. Prior and next clicks go through the base class's
 * NavigateToAdjacentFeature, and the four Get overrides connect it to the repository's guiderail
 * lookups. On success the component reloads the images, writes the selected image and feature
 * detail back to the shared AppState, and re-renders. The selected image is kept in AppState, so
 * each grid row click updates it there.
 */
using System;
using SLDWebBlazor.Shared.Dtos;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using SLDWebBlazor.Client.Utils;
using SLDWebBlazor.Shared.Utils;
using Microsoft.AspNetCore.Components.Web;
using System.Threading.Tasks;
using SLDWebBlazor.Client.Services;
using System.Collections.Generic;
using System.Linq;


namespace SLDWebBlazor.Client.Shared.FeatureViewer
{
    public class GuiderailViewer : FeatureViewerBase<GuiderailDto>, IDisposable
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
        public int GuiderailId { get; set; }

        private GuiderailDto Guiderail { get; set; }
        private IEnumerable<GuiderailFeatureImageDto> GuiderailFeatureImages { get; set; }
        /// <summary>
        /// The selected image is shared application state. The `as` cast yields null when nothing
        /// is selected or when the selection is not a guiderail image.
        /// </summary>
        private GuiderailFeatureImageDto SelectedGuiderail => AppState.SelectedFeatureImage as GuiderailFeatureImageDto;

        protected override void BuildRenderTree( RenderTreeBuilder builder )
        {
            // Both values arrive through async repository calls, so Blazor can render before they
            // are set. Either being null skips rendering, which keeps the member reads below from
            // failing.
            if( Guiderail == null || GuiderailFeatureImages == null )
            {
                return;
            }

            builder.OpenComponent<FeatureImageViewer>( 0 );
            // Creating the callback with `this` as receiver makes Blazor re-render this component
            // once the synchronous handler returns. That re-render comes before the async
            // navigation finishes.
            builder.AddAttribute( 1, "OnPriorFeature", EventCallback.Factory.Create<MouseEventArgs>( this, OnPriorGuiderail ) );
            builder.AddAttribute( 2, "OnNextFeature", EventCallback.Factory.Create<MouseEventArgs>( this, OnNextGuiderail ) );
            builder.AddAttribute( 3, "SelectedFeature", SelectedGuiderail );
            builder.AddAttribute( 4, "Title", "Guiderail" );
            builder.AddAttribute( 5, "ChildContent", (RenderFragment)( content =>
            {
                content.OpenElement( 6, "div" );
                content.OpenElement( 7, "table" );
                content.AddAttribute( 8, "class", "table table-sm table-bordered table-hover feature-grid" );
                content.OpenElement( 9, "tbody" );
                foreach( var image in GuiderailFeatureImages )
                {
                    content.OpenComponent<GuiderailViewerGridRow>( 10 );
                    content.AddAttribute( 11, "Guiderail", image );
                    // A row is highlighted only when there are two or more images. For example,
                    // with 2 images and the first one selected, only the first row is active. With
                    // a single image, no row is marked.
                    content.AddAttribute( 12, "IsSelected", GuiderailFeatureImages.Count() > 1 && image == SelectedGuiderail );
                    // The row passes its own image as the sender, and OnSelectionChanged stores it
                    // as the selected image.
                    content.AddAttribute( 13, "SelectionChanged", new Action<object, EventArgs>( OnSelectionChanged ) );
                    content.CloseComponent();
                }
                content.CloseElement();
                content.CloseElement();
                content.CloseElement();

                content.OpenElement( 14, "div" );
                content.AddAttribute( 15, "style", "flex-grow:1;" );
                content.OpenElement( 16, "div" );
                content.AddAttribute( 17, "class", "card" );
                content.AddAttribute( 18, "style", "height:100%;" );
                content.OpenElement( 19, "div" );
                content.AddAttribute( 20, "class", "card-body" );
                content.OpenElement( 21, "div" );
                content.AddAttribute( 22, "class", "feature-summary" );

                content.OpenElement( 23, "table" );
                content.AddAttribute( 24, "class", "table table-sm table-borderless" );
                content.OpenElement( 25, "tbody" );
                AddSummaryRow( content, "SRI", Guiderail.ParentSri );
                // The parent mileposts may be stored in either order, so Min and Max make Start no
                // greater than End. For example, ParentMpStart 5.2 and ParentMpEnd 3.1 display as
                // Start 3.1 and End 5.2. A missing value counts as its type's default.
                AddSummaryRow( content, "Milepost Start", Math.Min( Guiderail.ParentMpStart.GetValueOrDefault(), Guiderail.ParentMpEnd.GetValueOrDefault() ) );
                AddSummaryRow( content, "Milepost End", Math.Max( Guiderail.ParentMpStart.GetValueOrDefault(), Guiderail.ParentMpEnd.GetValueOrDefault() ) );
                content.AddContent( 26, FeatureExtensions.LatLongTableRowHtml( Guiderail ) );
                AddSummaryRow( content, "Location", Guiderail.LocationDesc );
                AddSummaryRow( content, "Type", Guiderail.Type );
                content.CloseElement();
                content.CloseElement();

                content.OpenElement( 27, "table" );
                content.AddAttribute( 28, "class", "table table-sm table-borderless" );
                content.OpenElement( 29, "tbody" );
                AddSummaryRow( content, "Rub Rail", Guiderail.RubRail );
                AddSummaryRow( content, "Begin Treatment", Guiderail.BeginTreatment );
                AddSummaryRow( content, "End Treatment", Guiderail.EndTreatment );
                AddSummaryRow( content, "Ground Treatment", Guiderail.GroundTreatment );
                // The date comes from the selected image, not the guiderail, so it changes when
                // another row is clicked.
                AddSummaryRow( content, "Date", TypeUtils.MonthAndYear( SelectedGuiderail.PointTime ) );
                content.CloseElement();
                content.CloseElement();

                // These four closes end the flex-grow, card, card-body and feature-summary divs
                // opened above, in reverse order.
                content.CloseElement();
                content.CloseElement();
                content.CloseElement();
                content.CloseElement();
            } ) );
            builder.CloseComponent();
        }

        /// <summary>
        /// Emits a two-cell row with the label and the value. The value goes through AddContent as
        /// an object, so it is shown as text and null leaves the cell empty.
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

        private void OnNextGuiderail( MouseEventArgs e )
        {
            NavigateToAdjacentGuiderail( true );
        }

        private void OnPriorGuiderail( MouseEventArgs e )
        {
            NavigateToAdjacentGuiderail( false );
        }

        /// <summary>
        /// The click handlers call this without awaiting it. The automatic re-render after the
        /// click has already happened by then, so StateHasChanged at the end is what shows the new
        /// guiderail.
        /// </summary>
        private async void NavigateToAdjacentGuiderail( bool next )
        {
            var guiderail = await NavigateToAdjacentFeature( next, Guiderail );
            // A null result means there is no guiderail further in that direction. The direction
            // is passed so the message can name the route end that was reached.
            if( guiderail == null )
            {
                ShowRouteExtentMessage( "Guiderail", next );
            }
            else
            {
                Guiderail = guiderail;
                // GuiderailId is kept in step with Guiderail because the image lookup below and
                // OnParametersSetAsync both read it.
                GuiderailId = Guiderail.GuiderailId;
                var featureImagesResponse = await Repo.GetGuiderailFeatureImages( GuiderailId, AppState.SelectedSegment.Sri );
                GuiderailFeatureImages = featureImagesResponse.GetSuccessfulReturnValueOrDefault();
                // Navigating always resets the selection to the new guiderail's first image, or to
                // null if it has none.
                AppState.SelectedFeatureImage = GuiderailFeatureImages?.FirstOrDefault();
                // Single throws unless exactly one map entry has the value "Guiderail".
                var featureTypeKey = FeatureUtils.FeatureTypeNameMap.Single( pair => pair.Value == "Guiderail" ).Key;
                AppState.SelectedFeatureDetail = new FeatureDetailDto { FeatureDetailId = Guiderail.GuiderailId, Type = featureTypeKey };
                StateHasChanged();
            }
        }

		/// <summary>
		/// These four overrides only forward the segment and current guiderail to the matching
		/// repository lookup and return its response unchanged.
		/// </summary>
		protected override async Task<IRepositoryResponse<GuiderailDto>> GetNext( SLDSegmentDto segment, GuiderailDto dto )
		{
			return await Repo.GetNextGuiderail( segment, dto );
		}

		protected override async Task<IRepositoryResponse<GuiderailDto>> GetPrior( SLDSegmentDto segment, GuiderailDto dto )
		{
			return await Repo.GetPriorGuiderail( segment, dto );
		}

		protected override async Task<IRepositoryResponse<GuiderailDto>> GetFirst( SLDSegmentDto segment, GuiderailDto dto )
		{
			return await Repo.GetFirstGuiderail( segment, dto );
		}

		protected override async Task<IRepositoryResponse<GuiderailDto>> GetLast( SLDSegmentDto segment, GuiderailDto dto )
		{
			return await Repo.GetLastGuiderail( segment, dto );
		}

		/// <summary>
		/// A sender that is not a guiderail image sets the selection to null.
		/// </summary>
		private void OnSelectionChanged( object sender, EventArgs e )
		{
			AppState.SelectedFeatureImage = sender as GuiderailFeatureImageDto;
			StateHasChanged();
		}

		/// <summary>
		/// Runs whenever the parameters are set. The three steps are sequential because the images
		/// are fetched by the same GuiderailId and SRI, and the first image becomes the selection.
		/// </summary>
		protected override async Task OnParametersSetAsync()
		{
			var guiderailResponse = await Repo.GetGuiderail( AppState.SelectedSegment, GuiderailId );
			Guiderail = guiderailResponse.GetSuccessfulReturnValueOrDefault();
			var featureImagesResponse = await Repo.GetGuiderailFeatureImages( GuiderailId, AppState.SelectedSegment.Sri );
			GuiderailFeatureImages = featureImagesResponse.GetSuccessfulReturnValueOrDefault();
			AppState.SelectedFeatureImage = GuiderailFeatureImages?.FirstOrDefault();
		}

		public void Dispose()
		{
		}
	}
}
