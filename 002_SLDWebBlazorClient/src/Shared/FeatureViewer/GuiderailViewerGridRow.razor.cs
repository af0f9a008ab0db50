/*
 * Renders a single clickable table row for one guiderail feature image, labelled Start or End. A
 * click reports the row to the parent through the SelectionChanged callback, and the row shows the
 * active class when the parent marks it selected.
 */
using System;
using SLDWebBlazor.Shared.Dtos;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using SLDWebBlazor.Client.Utils;
using Microsoft.AspNetCore.Components.Web;
using SLDWebBlazor.Client.Services;


namespace SLDWebBlazor.Client.Shared.FeatureViewer
{
    public class GuiderailViewerGridRow : ComponentBase, IDisposable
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
        public GuiderailFeatureImageDto Guiderail { get; set; }

        [Parameter]
        public Action<object, EventArgs> SelectionChanged { get; set; }

        [Parameter]
        public bool IsSelected { get; set; }

        protected override void BuildRenderTree( RenderTreeBuilder builder )
        {
            builder.OpenElement( 0, "tr" );
            // A null value leaves the class attribute off the row.
            builder.AddAttribute( 1, "class", IsSelected ? "active" : null );
            // The row's own image is passed as the sender. SelectionChanged must be supplied, or
            // the click throws.
            builder.AddAttribute( 2, "onclick", EventCallback.Factory.Create<MouseEventArgs>( this, () => SelectionChanged.Invoke( Guiderail, EventArgs.Empty ) ) );
            builder.AddAttribute( 3, "title", Guiderail.GuiderailId );
            builder.OpenElement( 4, "td" );
            // A true StartImage shows Start, and anything else shows End.
            builder.AddContent( 5, Guiderail.StartImage ? "Start" : "End" );
            builder.CloseElement();
            builder.CloseElement();
        }

		public void Dispose()
		{
		}
	}
}
