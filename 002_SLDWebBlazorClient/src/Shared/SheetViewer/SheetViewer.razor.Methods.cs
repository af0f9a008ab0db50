/*
 * Wires the component to application-state change events when it is created and unwires them in
 * Dispose. Dispose removes exactly the eight subscriptions added here, so the shared state no
 * longer calls into this instance after it is disposed. Category and road changes only trigger a
 * re-render, while the other events go to handlers defined in the event-handler part of the class.
 */
using System;

namespace SLDWebBlazor.Client.Shared.SheetViewer
{
    public partial class SheetViewer
    {
        protected override void OnInitialized()
        {

            // Selection changes - update visuals
            AppState.SelectedCategoryChanged += OnSelectionChanged;
            AppState.SelectedRoadChanged += OnSelectionChanged;

            // Sheet viewer updates
            AppState.SelectedSegmentChanged += OnSelectedSegmentChanged;
            AppState.SelectedLegendTypeChanged += OnSelectedLegendTypeChanged;
            AppState.SelectedAttributesChanged += OnSelectedAttributesChanged;

            AppState.SelectedFeatureDetailChanged += OnSelectedFeatureDetailChanged;
            AppState.SelectedFeatureImageChanged += OnSelectedFeatureImageChanged;

            AppState.SelectedBasemapChanged += OnSelectedBasemapChanged;
        }

        private void OnSelectionChanged(object sender, EventArgs e) => StateHasChanged();

        protected override void OnAfterRender(bool firstRender)
        {
            if (firstRender)
            {
                // Runs only on the first render: the map wrapper is hidden, then the map and the
                // sheet's pan and zoom are set up once.
                Js.Native.SetStyle("#mapWrapper", "display", "none");

                Js.Site.InitMap();
                Js.Site.ConfigureSheetViewPanAndZoom(true);
            }
        }

        public void Dispose()
        {
            AppState.SelectedCategoryChanged -= OnSelectionChanged;
            AppState.SelectedRoadChanged -= OnSelectionChanged;

            AppState.SelectedSegmentChanged -= OnSelectedSegmentChanged;
            AppState.SelectedLegendTypeChanged -= OnSelectedLegendTypeChanged;
            AppState.SelectedAttributesChanged -= OnSelectedAttributesChanged;

            AppState.SelectedFeatureDetailChanged -= OnSelectedFeatureDetailChanged;
            AppState.SelectedFeatureImageChanged -= OnSelectedFeatureImageChanged;

            AppState.SelectedBasemapChanged -= OnSelectedBasemapChanged;
        }
    }
}
