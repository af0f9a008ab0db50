/*
 * Reacts to changes in the shared application state by refreshing, highlighting or restyling the
 * sheet and its map through JavaScript calls. A segment, legend-type or attribute change rebuilds
 * the sheet URL and, only when that URL has changed, shows the loading indicator, fades the layout
 * grid, shows the buffer container and re-renders. OnSVGBufferLoaded then hides the buffer again,
 * loads the map for the selected segment, reapplies milepost and feature visibility, and clears
 * the fade. Highlights and the loading indicator are reset after every buffer load, and the
 * loading indicator is also cleared on a buffer error.
 */
using Microsoft.AspNetCore.Components.Web;
using System;
using System.Linq;

namespace SLDWebBlazor.Client.Shared.SheetViewer
{
    public partial class SheetViewer
    {

        private string SheetApiUrl
        {
            // Rebuilt on every read from the current segment, legend type, user and settings;
            // while settings are not yet loaded, both attribute lists are passed as null.
            get { return Repo.GetSheetApiUrl(false, AppState.SelectedSegment, AppState.SelectedLegendType, UserConfig.Settings?.SelectedLandscapeAttributes, UserConfig.Settings?.SelectedPortraitAttributes, null, AppState.User); }
        }

        private void OnSelectedSegmentChanged(object sender, EventArgs e)
        {
            // Popovers from the previous segment are cleared before the new sheet is requested.
            Js.Site.RemoveAllPopovers();

            RefreshSvgBuffer();
        }

        private void OnSelectedLegendTypeChanged(object sender, EventArgs e) => RefreshSvgBuffer();

        private void RefreshSvgBuffer()
        {
            var url = SheetApiUrl;

            try
            {
                // URLs that differ only in letter case count as unchanged, so no reload is
                // started; the finally block still records the URL.
                if (string.Equals(_lastUrl, url, StringComparison.OrdinalIgnoreCase)) { return; }

                if (AppState.SelectedSegment != null)
                {
                    Js.Site.ShowSheetLoadingIndicator(true);
                }

                Js.Native.RemoveClass("#sheetViewLayoutGrid", "fade-out");
                // The fade-out added here is removed in OnSVGBufferLoaded once the new sheet has
                // been moved into place.
                Js.Native.AddClass("#sheetViewLayoutGrid", "fade-out");

                Js.Native.SetStyle("#sheetViewSvgContainerBuffer", "display", "block");

                StateHasChanged();
            }
            finally
            {
                // Recorded in finally, so the URL is remembered even when one of the JavaScript
                // calls above throws.
                _lastUrl = url;
            }
        }

        private void OnSVGBufferLoaded(EventArgs e)
        {
            try
            {
                // With no segment selected nothing is loaded, but the finally block still
                // refreshes highlights and hides the loading indicator.
                if (AppState.SelectedSegment == null) { return; }

                // on first load, SVG Buffer calls ChangeBasemap, AddFeaturesLayer and SetRoadSymbology once
                // which is a sequential chain of calls in js code. 
                // There is no javascript onready event, no callback capability, and we can't wait for it here in C# 
                // to move on, call js in same thread.
                // so... we start the chain on the first buffer onloaded event and wire the base map updates to AppState changes
                if (!isMapInitialized)
                {
                    Js.Site.ChangeBasemap(AppState.SelectedBasemap);
                    SetRoadSymbology();
                    // Set only here, so the basemap and road symbology are applied on the first
                    // load with a segment and never again on later loads.
                    isMapInitialized = true;
                }

                Js.Site.LoadMap(AppState.SelectedSegment);

                if (!AppState.MilepostValuesVisible)
                {
                    Js.Site.SetMilepostValuesVisibility(false, true);
                }

                // Features the user hid are hidden again on every load, because each load brings
                // in a fresh sheet.
                foreach (var item in AppState.Features.Where(v1 => !v1.IsVisible))
                {
                    Js.Site.SetFeatureVisibility(item, true);
                }

                Js.Native.SetStyle("#sheetViewSvgContainerBuffer", "display", "none");
                Js.Site.MoveSVGFromBuffer();

                Js.Native.RemoveClass("#sheetViewLayoutGrid", "fade-out");

                AppState.RaiseSheetLoaded();
            }
            finally
            {
                HiliteSelectedFeature();
                HiliteSelectedMapFeature();

                Js.Site.ShowSheetLoadingIndicator(false);
            }
        }

        private void OnSVGBufferError(EventArgs e)
        {
            Js.Site.ShowSheetLoadingIndicator(false);
        }

        private void OnSelectedAttributesChanged(object sender, EventArgs e) => RefreshSvgBuffer();

        private void OnSelectedFeatureDetailChanged(object sender, EventArgs e) => HiliteSelectedFeature();

        private void OnSelectedFeatureImageChanged(object sender, EventArgs e) => HiliteSelectedMapFeature();

        private void OnSelectedBasemapChanged(object sender, EventArgs e)
        {
            UserConfig.Settings.Basemap = AppState.SelectedBasemap;
            Js.Site.ChangeBasemap(AppState.SelectedBasemap);
        }

        private void OnSldRoadsColorChanged(object sender, EventArgs e) => SetRoadSymbology();

        private void OnSldRoadsStyleChanged(object sender, EventArgs e) => SetRoadSymbology();

        private void HiliteSelectedMapFeature()
        {
            Js.Site.SelectedMapFeatureHilite(AppState.SelectedFeatureImage?.LatStart, AppState.SelectedFeatureImage?.LonStart);
        }

        /// <summary>
        /// Picks drawing parameters from the feature's FriendlyName, a case-sensitive match, and
        /// starts from no offsets, marker scale 5 and single-line drawing. For example,
        /// "Attenuator" gives offsetStart 6, offsetEnd 0 and markerScale 7 with isMultiLine false,
        /// while any name not listed keeps the defaults.
        /// </summary>
        private void HiliteSelectedFeature()
        {
            decimal offsetStart = 0;
            decimal offsetEnd = 0;
            decimal markerScale = 5;
            bool isMultiLine = false;

            if (AppState.SelectedFeatureDetail == null)
            {
                Js.Site.RemoveSelectedFeatureHilite();
                return;
            }

            switch (AppState.SelectedFeatureDetail.FriendlyName)
            {
                case "Curb":
                case "Guiderail":
                case "Island":
                case "Noisewall":
                    isMultiLine = true;
                    break;
                case "Sidewalk":
                    offsetStart = 3;
                    isMultiLine = true;
                    break;
                case "Attenuator":
                    offsetStart = 6;
                    markerScale = 7;
                    break;
                case "CurbRamp":
                    offsetStart = 3;
                    offsetEnd = 3;
                    break;
                default:
                    break;
            }

            Js.Site.SelectedFeatureHilite(AppState.SelectedFeatureDetail.FeatureDetailId, AppState.SelectedFeatureDetail.Type, isMultiLine, offsetStart, offsetEnd, markerScale);
        }
    }
}
