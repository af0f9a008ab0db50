/*
 * Lets the user find the nearest SLD segment to a point, given as typed coordinates, a map click
 * or a typed address, and then mark that point on the map. A map click or a button click runs
 * OnFindNearestPointClick. That method checks coordinates against fixed bounds, queries the
 * repository, and builds a descriptor for the point. If the segment is already selected, the
 * marker is drawn at once. Otherwise the descriptor is stored and navigation is raised, and
 * OnMapLoaded and OnSheetLoaded draw the marker once both loads have finished. Event subscriptions
 * made in OnInitialized are removed in Dispose, which also releases the JavaScript object
 * reference.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using SLDWebBlazor.Client.Dtos;
using SLDWebBlazor.Client.Services;
using SLDWebBlazor.Shared.Dtos;
using System;
using System.Threading.Tasks;

namespace SLDWebBlazor.Client.Shared.SheetViewer
{
    public partial class GeoLocator : ComponentBase, IDisposable
    {
        /// <summary>
        /// Selects the search input: LatLong reads LatTarget/LonTarget, while Address reads
        /// GeoLocateAddress.
        /// </summary>
        private enum GeoLocateType
        {
            LatLong = 0,
            Address = 1
        }
        private bool ShowLocatorDialog { get; set; } = false;
        private bool IsLatLongMarkerDisplayed { get; set; } = false;
        
        private decimal? LatTarget { get; set; }
        private decimal? LonTarget { get; set; }
        /// <summary>
        /// Search radius sent to the repository together with Unit; a null value is sent as 0.
        /// </summary>
        private decimal? Distance { get; set; } = 5;
        private string Unit { get; set; } = "Miles";
        private GeoLocateAddressDto GeoLocateAddress = new();
        private GeoLocateType LocateType { get; set; } = GeoLocateType.LatLong;
        /// <summary>
        /// Created in OnInitializedAsync and handed to JavaScript so map clicks can reach
        /// OnMapMouseClick; released in Dispose.
        /// </summary>
        private DotNetObjectReference<GeoLocator> _dotNetHelper;

        /// <summary>
        /// Runs from JavaScript. It forces LatLong mode, so a map click overrides an address
        /// search, then runs the same search as the button with null event args.
        /// </summary>
        [JSInvokable]
        public void OnMapMouseClick(decimal lat, decimal lon)
        {
            LocateType = GeoLocateType.LatLong;
            LatTarget = lat;
            LonTarget = lon;
            OnFindNearestPointClick(null);
        }

        /// <summary>
        /// Because this is async void, callers never await it. Only the loading indicator is reset
        /// in finally; repository exceptions are not caught here.
        /// </summary>
        private async void OnFindNearestPointClick(MouseEventArgs e)
        {
            ReverseGeoLocateAddressDto? address = null;
            // A missing target becomes 0, which fails the latitude bounds check in LatLong mode.
            // An empty field therefore produces a message rather than a request.
            decimal lat = LatTarget ?? 0;
            decimal lon = LonTarget ?? 0;

            GeoLocateAddressSegmentDto? addressSegment = null;
            if (LocateType == GeoLocateType.LatLong)
            {
                // validate that the coordinates are within NJ bounds
                var message = "";
                // Each failed bound appends its own line. For example, lat 42 and lon -76 show
                // both the maximum-latitude and minimum-longitude messages together.
                if (lat < 38.8472M)
                {
                    message += "The minimum valid latitude value for NJ is 38.8472<br/>";
                }
                if (lat > 41.3593M)
                {
                    message += "The maximum valid latitude value for NJ is 41.3593<br/>";
                }
                if (lon < -75.5708M)
                {
                    message += "The minimum valid longitude value for NJ is -75.5708<br/>";
                }
                if (lon > -73.8885M)
                {
                    message += "The maximum valid longitude value for NJ is -73.8885<br/>";
                }
                if (message.Length > 0)
                {
                    Js.Bootstrap.ShowMessageBoxHtml("Invalid coordinates", message);                       
                    return;
                }
            }

            GeoLocateSLDSegmentDto? segment = null; // result from api call
            try
            {
                // The indicator is turned on only after validation passes. The finally block
                // clears it on every path, including the not-found return.
                Js.Site.ShowSheetLoadingIndicator(true);
                if (LocateType == GeoLocateType.LatLong)
                {
                    segment = await Repo.GetNearestSegment(lat, lon, Distance ?? 0, Unit, AppState.SelectedScale);
                    // Reverse lookup happens only in LatLong mode; Address mode takes the address
                    // text from the geocoded candidate.
                    address = await Repo.GetAddress(lat, lon);
                }
                else
                {
                    addressSegment = await Repo.GetNearestSegment(GeoLocateAddress, Distance ?? 0, Unit, AppState.SelectedScale);
                    segment = addressSegment?.Segment;
                    // In Address mode the marker coordinates come from the geocoded candidate,
                    // falling back to 0 when there is none.
                    lat = addressSegment?.Candidate?.Location?.Latitude ?? 0;
                    lon = addressSegment?.Candidate?.Location?.Longitude ?? 0;
                }
                if (segment is null)
                {
                    // LatLong mode reports the coordinates. Address mode separates a failed
                    // geocode (no candidate location) from no segment within the distance.
                    var msg = LocateType == GeoLocateType.LatLong ?
                        $"No SLD segment was found within {Distance} {Unit} of {lat} / {lon}." :
                        addressSegment?.Candidate?.Location is null ?
                            $"No address matching {GeoLocateAddress} was found." :
                            $"No SLD segment was found with {Distance} {Unit} of {GeoLocateAddress}.";
                    Js.Bootstrap.ShowMessageBox(
                        "Not found",
                        msg
                    );
                    return;
                }

                // Resets the pending descriptor and load flags, so the load handlers react only to
                // loads that follow this search.
                _geoLocatorDescriptor = null;
                _isMapLoaded = false;
                _isSheetLoaded = false;
                var descriptor = new GeoLocatorDescriptorDto
                {
                    Lat = lat,
                    Lon = lon,
                    SldSegment = segment,
                    Address = addressSegment?.Candidate.Address ?? address?.ToString()
                };

                // Selecting the current segment again triggers no navigation, so no load events
                // would arrive; the marker is drawn directly instead.
                if (segment == AppState.SelectedSegment)
                {
                    ShowLatLongLayer(descriptor);
                }
                else
                {
                    // The load handlers use this descriptor once both map and sheet report loaded
                    // with this segment selected.
                    _geoLocatorDescriptor = descriptor;
                    AppState.RaiseNavigateToNewSegment(this, new NavigateToNewSegmentEventArgs(segment));
                }
                ShowLocatorDialog = false;
                StateHasChanged();
            }
            finally { Js.Site.ShowSheetLoadingIndicator(false); }
        }

        /// <summary>
        /// Clears the pending descriptor after drawing, so later load events do not redraw the
        /// marker.
        /// </summary>
        private async void ShowLatLongLayer(GeoLocatorDescriptorDto descriptor)
        {
            await Js.Site.LoadLatLongLayer(descriptor);
            IsLatLongMarkerDisplayed = true;
            _geoLocatorDescriptor = null;
        }

        private void RemoveLatLongLayer()
        {
            Js.Site.RemoveLatLongLayer();
            IsLatLongMarkerDisplayed = false;
            ShowLocatorDialog = false;
        }

        [Inject] private IServerState ServerState { get; set; } = default!;
        [Inject] private IJsMethods Js { get; set; } = default!;
        [Inject] private IApplicationState AppState { get; set; } = default!;
        [Inject] private IRepository Repo { get; set; } = default!;

        bool _isMapLoaded = false;
        bool _isSheetLoaded = false;
        GeoLocatorDescriptorDto? _geoLocatorDescriptor = null;

        private void OnMapLoaded(object? sender, EventArgs e)
        {
            _isMapLoaded = true;
            // The marker is drawn only when both loads are done and the selected segment matches
            // the search. Whichever load handler runs second triggers it.
            if (_geoLocatorDescriptor?.SldSegment != null && _geoLocatorDescriptor.SldSegment == AppState.SelectedSegment && _isSheetLoaded)
            {
                ShowLatLongLayer(_geoLocatorDescriptor);
            }
        }

        private void OnSheetLoaded(object? sender, EventArgs e)
        {
            _isSheetLoaded = true;
            if (_geoLocatorDescriptor?.SldSegment != null && _geoLocatorDescriptor.SldSegment == AppState.SelectedSegment && _isMapLoaded)
            {
                ShowLatLongLayer(_geoLocatorDescriptor);
            }
        }

        /// <summary>
        /// Any selected-segment change removes the marker and closes the dialog.
        /// </summary>
        void OnSelectedSegmentChanged(object? sender, EventArgs e)
        {
            RemoveLatLongLayer();
        }

        protected override async Task OnInitializedAsync()
        {
            // Awaited first because Diagnostics is read on the next line.
            await ServerState.Initialized;
            if (ServerState.Diagnostics.DEBUG)
            {
                // TEST DATA
                LatTarget = 40.086044183342156M;
                LonTarget = -74.370290315114373M;
                GeoLocateAddress.Address = "100 Example Street";
                GeoLocateAddress.Region = "NJ";
                GeoLocateAddress.Postal = "08540";
            }

            // The call is not awaited. The reference is stored in the field as it is passed, so
            // Dispose can release it.
            Js.Native.InvokeVoidAsync("SvgComponents.Map.setLatLonDotnetHelper", _dotNetHelper = DotNetObjectReference.Create(this));
            await base.OnInitializedAsync();
        }

        protected override void OnInitialized()
        {
            // Handlers are attached synchronously here and detached in Dispose; without that,
            // AppState would keep calling a disposed component.
            AppState.MapLoaded += OnMapLoaded;
            AppState.SheetLoaded += OnSheetLoaded;
            AppState.SelectedSegmentChanged += OnSelectedSegmentChanged;
            base.OnInitialized();
        }

        public void Dispose()
        {
            AppState.MapLoaded -= OnMapLoaded;
            AppState.SheetLoaded -= OnSheetLoaded;
            AppState.SelectedSegmentChanged -= OnSelectedSegmentChanged;
            // The null-conditional covers disposal before OnInitializedAsync has assigned the
            // reference.
            _dotNetHelper?.Dispose();
        }
    }
}
