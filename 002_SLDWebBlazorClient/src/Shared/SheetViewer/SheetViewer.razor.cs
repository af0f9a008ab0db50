/*
 * Binds the road styling, magnification, basemap and map layout controls to user settings and
 * application state. Each road styling setter stores the value and immediately pushes all four
 * styling values to JavaScript. The class also steps between segments and handles the pointer drag
 * that resizes the map panel.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using SLDWebBlazor.Client.Services;
using SLDWebBlazor.Client.Utils;
using System;
using System.Linq;

namespace SLDWebBlazor.Client.Shared.SheetViewer
{
    public partial class SheetViewer : IDisposable
    {
        private bool Resizing { get; set; }
        private double ScreenY { get; set; }

        private async void OnSldRoadsModalClicked(MouseEventArgs e)
        {
            // Waits until settings are loaded before showing the modal, so the modal's inputs can
            // read the stored values.
            await UserConfig.Initialization;
            Js.Bootstrap.ShowModal("#bsModalSldColorAndStyle", true);
        }

        #region Color, Style, Magnification

        private string SldRoadsColor
        {
            get { return UserConfig?.Settings?.SldRoadsColor; }
            set { UserConfig.Settings.SldRoadsColor = value; SetRoadSymbology(); }
        }

        private string SldRoadsStyle
        {
            get { return UserConfig?.Settings?.SldRoadsStyle; }
            set { UserConfig.Settings.SldRoadsStyle = value; SetRoadSymbology(); }
        }

        private double SldRoadOpacity
        {
            // When settings are missing, these getters fall back to 0.75 opacity and a road size
            // of 2.
            get { return UserConfig?.Settings?.SldRoadsOpacity ?? .75; }
            set { UserConfig.Settings.SldRoadsOpacity = value; SetRoadSymbology(); }
        }

        private int SldRoadSize
        {
            get { return UserConfig?.Settings?.SldRoadsSize ?? 2; }
            set { UserConfig.Settings.SldRoadsSize = value; SetRoadSymbology(); }
        }

        private decimal Magnification
        {
            // Clamped to the range 1.5 to 3, with 1.5 used when no value is stored: a stored 1.0
            // reads as 1.5 and a stored 4 reads as 3. The setter stores the raw value without
            // clamping it.
            get { return Math.Min(Math.Max(UserConfig?.Settings?.SheetMagnification ?? 1.5m, 1.5m), 3); }
            set { UserConfig.Settings.SheetMagnification = value; }
        }

        #endregion

        #region Basemap

        private string SelectedBasemapValue
        {
            get { return AppState.SelectedBasemap.Value; }
            set
            {
                // Single throws unless exactly one basemap has this value.
                AppState.SelectedBasemap = MapUtils.Basemaps.Single(v1 => v1.Value == value);
            }
        }
        #endregion

        private void SetRoadSymbology()
        {
            Js.Site.SetRoadSymbology(SldRoadsColor, SldRoadsStyle, SldRoadOpacity, SldRoadSize);
        }

        private void Magnifier(MouseEventArgs e) => Js.Site.OpenMagnifier("#sheetViewSvgContainer", Magnification, "#sheetViewWrapper");

        private void MoveToNextSheet(MouseEventArgs e)
        {
            // If there is no next segment, the selection is left as it is; the same applies to the
            // prior-sheet step below.
            if (SegmentUtils.TryGetNextSegment(AppState.Segments, AppState.SelectedSegment, out var newSegment))
            {
                AppState.SelectedSegment = newSegment;
            }
        }

        private void MoveToPriorSheet(MouseEventArgs e)
        {
            if (SegmentUtils.TryGetPriorSegment(AppState.Segments, AppState.SelectedSegment, out var newSegment))
            {
                AppState.SelectedSegment = newSegment;
            }
        }

        private double MapHeight { get; set; } = MapDefaultHeight;
        private bool IsMapOnTop
        {
            get { return UserConfig?.Settings?.MapPosition == SLDWebBlazor.Shared.Utils.MapVerticalPosition.Top; }
            // When false, the setter stores Bottom; when settings are missing, the getter reports
            // false.
            set { UserConfig.Settings.MapPosition = value ? SLDWebBlazor.Shared.Utils.MapVerticalPosition.Top : SLDWebBlazor.Shared.Utils.MapVerticalPosition.Bottom; }
        }

        private void StartGridResizeVert(PointerEventArgs e)
        {
            // Pointer capture keeps move events coming to the resize handle even when the pointer
            // leaves it during the drag.
            Js.Native.SetPointerCapture("#divGridResizeVert", e.PointerId);
            ScreenY = e.ScreenY;
            Resizing = true;
        }

        private void EndGridResizeVert(PointerEventArgs e)
        {
            Js.Native.ReleasePointerCapture("#divGridResizeVert", e.PointerId);
            Resizing = false;
        }
        private void GridResizeVertMouseMove(MouseEventArgs e)
        {
            if (!Resizing) { return; }

            // The drag distance is applied in opposite directions depending on map position. With
            // the map on top, moving from ScreenY 400 to 430 adds 30; with the map at the bottom,
            // the same move takes 30 away. Height has a minimum of 100 but no maximum.
            MapHeight = MapHeight + (IsMapOnTop ? e.ScreenY - ScreenY : ScreenY - e.ScreenY);

            if (MapHeight < MapMinimumHeight)
            {
                MapHeight = MapMinimumHeight;
            }

            // Updated after every move, so each event adds only the distance since the previous
            // event.
            ScreenY = e.ScreenY;
        }
    }
}
