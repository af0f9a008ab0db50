/*
 * Client-side access layer that turns typed requests into relative "api/..." URLs and passes them
 * to the injected response service, which performs the HTTP call and wraps the result. Most
 * methods return that wrapped response unchanged and leave status checks to the caller. The
 * geolocation, address, feature GPS, user and logout calls check IsSuccessStatusCode themselves
 * and throw RepositoryResponseException carrying the URL and response. The diagnostics and
 * database checks instead turn any exception into null or false. The URL-only methods (sheet,
 * image, download, report) make no call and return a string for the caller to use. The feature
 * lookups are scoped by a segment's Sri, MpStart and MpEnd, and the Next and Prior lookups also
 * send the current item's Sri, ParentMpStart and RowIndex.
 */
using SLDWebBlazor.Client.Dtos;
using SLDWebBlazor.Client.Utils;
using SLDWebBlazor.Shared.Dtos;
using SLDWebBlazor.Shared.Utils;
using Microsoft.AspNetCore.WebUtilities;


namespace SLDWebBlazor.Client.Services
{
    /// <summary>
    /// Stateless apart from the injected response service, so one instance can serve many callers;
    /// every method that makes a request goes through that service.
    /// </summary>
    public class Repository : IRepository
    {
        #region Fields

        /// <summary>
        /// Prefix for the relative routes. Several methods write "api" literally instead, so
        /// changing this constant alone does not move every route.
        /// </summary>
        private const string _apiRoot = "api";

        #endregion

        #region Properties

        /// <summary>
        /// Performs the actual GET and POST requests and wraps each outcome in an
        /// IRepositoryResponse; this class only decides the URL, the verb and the expected result
        /// type.
        /// </summary>
        private IRepositoryResponseService RepositoryResponseService { get; }

        #endregion

        #region Construction

        /// <summary>
        /// The service comes in by constructor injection and is kept for the object's lifetime;
        /// nothing is created per call.
        /// </summary>
        public Repository(IRepositoryResponseService repositoryResponseService)
        {
            RepositoryResponseService = repositoryResponseService;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Top of the route-browsing chain: categories, then roads for a category id, then segments
        /// for a road's SRI at a sheet scale.
        /// </summary>
        public async Task<IRepositoryResponse<IEnumerable<SLDCategoryDto>>> GetCategories()
        {
            return await RepositoryResponseService.GetJsonResponseAsync<IEnumerable<SLDCategoryDto>>($"{_apiRoot}/Route/Category");
        }

        public async Task<IRepositoryResponse<IEnumerable<SLDRoadDto>>> GetRoads(int categoryId)
        {
            // The category id goes in as a path segment, so a category with id 4 requests
            // "api/Route/Road/4".
            return await RepositoryResponseService.GetJsonResponseAsync<IEnumerable<SLDRoadDto>>($"{_apiRoot}/Route/Road/{categoryId}");
        }

        public async Task<IRepositoryResponse<IEnumerable<SLDSegmentDto>>> GetSegments(string sri, SheetScale scale)
        {
            // The SheetScale enum is written with its name by string interpolation, so the server
            // receives the member name, not its number.
            return await RepositoryResponseService.GetJsonResponseAsync<IEnumerable<SLDSegmentDto>>($"{_apiRoot}/Route/Segment/{sri}/{scale}");
        }

        public async Task<IRepositoryResponse<SLDSegmentDto>> GetNearestSegment(string sri, SheetScale scale, decimal milepost)
        {
            // The milepost goes in the query string and the SRI and scale go in the path, e.g.
            // "api/Route/Segment/nearest/{sri}/{scale}?milepost=1.25".
            return await RepositoryResponseService.GetJsonResponseAsync<SLDSegmentDto>($"{_apiRoot}/Route/Segment/nearest/{sri}/{scale}?milepost={milepost}");
        }

        /// <summary>
        /// Finds the segment nearest a coordinate within a search distance in the given unit.
        /// Unlike the wrapped-response methods, it throws on a non-success status and hands back
        /// the unwrapped value.
        /// </summary>
        public async Task<GeoLocateSLDSegmentDto?> GetNearestSegment(decimal latTarget, decimal lonTarget, decimal distance, string unit, SheetScale scale)
        {
            var url = $"{_apiRoot}/Route/Segment/nearest/{latTarget}/{lonTarget}/{distance}/{unit}/{scale}";
            // The same URL string is kept in a local so it can be reported in the exception if the
            // status check fails.
            var response = await RepositoryResponseService.GetJsonResponseAsync<GeoLocateSLDSegmentDto>(url);

            if (!response.IsSuccessStatusCode)
            {
                throw new RepositoryResponseException(url, response);
            }

            // Reached only after a success status; the value comes from
            // GetSuccessfulReturnValueOrDefault, so the result may still be null.
            return response.GetSuccessfulReturnValueOrDefault();
        }

        /// <summary>
        /// Address variant of the nearest-segment search: the address is sent as the POST body, and
        /// only the distance, unit and scale travel in the path.
        /// </summary>
        public async Task<GeoLocateAddressSegmentDto?> GetNearestSegment(GeoLocateAddressDto address, decimal distance, string unit, SheetScale scale)
        {
            var url = $"{_apiRoot}/Route/Segment/nearest/{distance}/{unit}/{scale}";
            // POST is used here because the address is a whole DTO rather than a few path values;
            // the reply is deserialized as GeoLocateAddressSegmentDto.
            var response = await RepositoryResponseService.PostJsonResponseAsync<GeoLocateAddressSegmentDto>(url, address);

            if (!response.IsSuccessStatusCode)
            {
                throw new RepositoryResponseException(url, response);
            }

            return response.GetSuccessfulReturnValueOrDefault();
        }

        /// <summary>
        /// Builds its route by concatenation with a literal "api" prefix rather than _apiRoot; the
        /// SRI is appended as the last path segment.
        /// </summary>
        public async Task<IRepositoryResponse<VideoLogRouteDto>> GetVideoLogRoute(string sri)
        {
            string url = "api/Route/VideoLog/" + sri;
            return await RepositoryResponseService.GetJsonResponseAsync<VideoLogRouteDto>(url);
        }

        /// <summary>
        /// Reverse geocoding: latitude and longitude go in the path, a non-success status throws,
        /// and a success returns the unwrapped address DTO or null.
        /// </summary>
        public async Task<ReverseGeoLocateAddressDto?> GetAddress(decimal latTarget, decimal lonTarget)
        {
            var url = $"{_apiRoot}/Route/GetAddress/{latTarget}/{lonTarget}";
            var response = await RepositoryResponseService.GetJsonResponseAsync<ReverseGeoLocateAddressDto>(url);

            if (!response.IsSuccessStatusCode)
            {
                throw new RepositoryResponseException(url, response);
            }

            return response.GetSuccessfulReturnValueOrDefault();
        }

        /// <summary>
        /// Lists the feature options the user can pick; their FeatureId values later feed the
        /// "features" query parameter in AddAttributes.
        /// </summary>
        public async Task<IRepositoryResponse<IEnumerable<FeatureOptionDto>>> GetFeatureOptions()
        {
            return await RepositoryResponseService.GetJsonResponseAsync<IEnumerable<FeatureOptionDto>>("api/Feature");
        }

        /// <summary>
        /// Lists the attribute options; their DenormalizedAttributeId values later feed the "latts"
        /// and "patts" query parameters in AddAttributes.
        /// </summary>
        public async Task<IRepositoryResponse<IEnumerable<AttributeOptionDto>>> GetAttributeOptions()
        {
            return await RepositoryResponseService.GetJsonResponseAsync<IEnumerable<AttributeOptionDto>>("api/Feature/Attribute");
        }

        /// <summary>
        /// Fetches positions for one named feature type inside a milepost range of a segment. The
        /// feature name, SRI and both mileposts are path segments, in that order, and a non-success
        /// status throws.
        /// </summary>
        public async Task<IEnumerable<FeatureDto>?> GetFeatureGps(string featureName, string segmentSri, decimal segmentMpStart, decimal segmentMpEnd)
        {
            var url = $"{_apiRoot}/Feature/{featureName}/Gps/{segmentSri}/{segmentMpStart}/{segmentMpEnd}";
            var response = await RepositoryResponseService.GetJsonResponseAsync<IEnumerable<FeatureDto>>(url);

            if (!response.IsSuccessStatusCode)
            {
                throw new RepositoryResponseException(url, response);
            }

            return response.GetSuccessfulReturnValueOrDefault();
        }

        /// <summary>
        /// The id goes in the path and the feature type in the query string, e.g. id 12 of type "x"
        /// requests "api/Feature/Generic/12?featureType=x".
        /// </summary>
        public async Task<IRepositoryResponse<GenericFeatureDto>> GetGenericFeature(string featureType, int id)
        {
            return await RepositoryResponseService.GetJsonResponseAsync<GenericFeatureDto>($"{_apiRoot}/Feature/Generic/{id}?featureType={featureType}");
        }

        /// <summary>
        /// Lookup lists for the county and municipality pickers, whose selected codes feed the
        /// quick-search filters below.
        /// </summary>
        public async Task<IRepositoryResponse<IEnumerable<CountyDto>>> GetCounties()
        {
            return await RepositoryResponseService.GetJsonResponseAsync<IEnumerable<CountyDto>>($"api/Route/Lookup/County");
        }

        public async Task<IRepositoryResponse<IEnumerable<MunicipalityDto>>> GetMunicipalities()
        {
            return await RepositoryResponseService.GetJsonResponseAsync<IEnumerable<MunicipalityDto>>($"api/Route/Lookup/Municipality");
        }

        public async Task<IRepositoryResponse<IEnumerable<SLDCategoryDto>>> GetQuickSearchCategories(RouteFilterDto routeFilter, SheetScale scale)
        {
            // A null county or municipal code becomes its default value through GetValueOrDefault,
            // so the path always has both segments. StreetName is trimmed and a null becomes "",
            // so "streetName" is always added. QueryHelpers URL-encodes it: county 5, no
            // municipality and " Main St " give
            // ".../Search/Category/5/0/{scale}?streetName=Main%20St" when the codes are numeric.
            var url = QueryHelpers.AddQueryString($"{_apiRoot}/Route/Search/Category/{routeFilter.SelectedCountyCode.GetValueOrDefault()}/{routeFilter.SelectedMunicipalCode.GetValueOrDefault()}/{scale}", "streetName", routeFilter.StreetName?.Trim() ?? "");
            return await RepositoryResponseService.GetJsonResponseAsync<IEnumerable<SLDCategoryDto>>(url);
        }

        public async Task<IRepositoryResponse<IEnumerable<SLDRoadDto>>> GetQuickSearchRoads(RouteFilterDto routeFilter, int categoryId, SheetScale scale)
        {
            // Same filter handling as the category search, with the chosen category id placed
            // between the municipal code and the scale.
            var url = QueryHelpers.AddQueryString($"{_apiRoot}/Route/Search/Road/{routeFilter.SelectedCountyCode.GetValueOrDefault()}/{routeFilter.SelectedMunicipalCode.GetValueOrDefault()}/{categoryId}/{scale}", "streetName", routeFilter.StreetName?.Trim() ?? "");
            return await RepositoryResponseService.GetJsonResponseAsync<IEnumerable<SLDRoadDto>>(url);
        }

        public async Task<IRepositoryResponse<IEnumerable<SLDSegmentDto>>> GetQuickSearchSegments(RouteFilterDto routeFilter, string sri, SheetScale scale)
        {
            // Same filter handling again, narrowing to segments of one SRI; the three quick-search
            // methods share the path order county, municipality, then the level-specific key, then
            // scale.
            var url = QueryHelpers.AddQueryString($"{_apiRoot}/Route/Search/Segment/{routeFilter.SelectedCountyCode.GetValueOrDefault()}/{routeFilter.SelectedMunicipalCode.GetValueOrDefault()}/{sri}/{scale}", "streetName", routeFilter.StreetName?.Trim() ?? "");
            return await RepositoryResponseService.GetJsonResponseAsync<IEnumerable<SLDSegmentDto>>(url);
        }

        /// <summary>
        /// Asks the server to clear its cache with a plain GET; the boolean reply is returned still
        /// wrapped, so the caller inspects the status.
        /// </summary>
        public async Task<IRepositoryResponse<bool>> ClearServerCache()
        {
            return await RepositoryResponseService.GetJsonResponseAsync<bool>($"api/App/ClearCache");
        }

        /// <summary>
        /// Posts the optional key as the request body, sending "" when none is given. Any exception
        /// from the call is swallowed and reported as null, so null means the request itself failed
        /// while a wrapped response means the server answered.
        /// </summary>
        public async Task<IRepositoryResponse<DiagnosticsDto>?> GetDiagnostics(string? diagKey = null)
        {
            try
            {
                return await RepositoryResponseService.PostJsonResponseAsync<DiagnosticsDto>($"api/App/Diagnostics", diagKey ?? "");
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Health probe that never throws: the reply goes through
        /// GetSuccessfulReturnValueOrDefault, and any exception during the request yields false.
        /// </summary>
        public async Task<bool> IsDatabaseAccessible()
        {
            try
            {
                var result = await RepositoryResponseService.GetJsonResponseAsync<bool>($"api/App/DbCheck");
                return result.GetSuccessfulReturnValueOrDefault();
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Fetches a rendered sheet as a raw string rather than JSON, using exactly the URL
        /// GetSheetApiUrl would return for the same arguments.
        /// </summary>
        public async Task<IRepositoryResponse<string>> GetSheet(bool selfContainedSheet, SLDSegmentDto segment, SheetLegendType legendType, IEnumerable<AttributeOptionDto> landscapeAttributes, IEnumerable<AttributeOptionDto> portraitAttributes, IEnumerable<FeatureOptionDto>? features, UserDto? user)
        {
            var url = GetSheetApiUrl(selfContainedSheet, segment, legendType, landscapeAttributes, portraitAttributes, features, user);
            return await RepositoryResponseService.GetStringResponseAsync(url);
        }

        /// <summary>
        /// Returns null when no segment is given. Otherwise it builds
        /// "route/Sri/MpStart/MpEnd/Scale/legendType", adds the layout type only for a
        /// self-contained sheet, then appends the attribute, feature and user query string.
        /// </summary>
        public string? GetSheetApiUrl(bool selfContainedSheet, SLDSegmentDto segment, SheetLegendType legendType, IEnumerable<AttributeOptionDto> landscapeAttributes, IEnumerable<AttributeOptionDto> portraitAttributes, IEnumerable<FeatureOptionDto>? features, UserDto? user)
        {
            if (segment == null)
            {
                return null;
            }

            // The self-contained flag switches the endpoint: true targets the download-creation
            // route, false the direct sheet route.
            var route = selfContainedSheet ? "api/Sheet/Download/Create" : "api/Sheet";
            // For example Sri "ABC", MpStart 1.5, MpEnd 2.75 and a non-self-contained sheet give
            // "api/Sheet/ABC/1.5/2.75/{Scale}/{legendType}" before the query string is added.
            var url = $"{route}/{segment.Sri}/{segment.MpStart}/{segment.MpEnd}/{segment.Scale}/{legendType}";

            if (selfContainedSheet)
            {
                // The layout segment must come last in the path because the query string is
                // appended after it.
                url += $"/{segment.SheetLayoutType}";
            }

            // Attributes are added after the path is complete because QueryHelpers appends "?" or
            // "&" to whatever URL it is given.
            url = AddAttributes(url, landscapeAttributes, portraitAttributes, features, user);

            return url;
        }

        /// <summary>
        /// Built by plain interpolation with no encoding, so the filename and key go in as given.
        /// The bool is written as "True" or "False".
        /// </summary>
        public string? GetSheetDownloadApiUrl(string filename, string key, bool attachment)
        {
            return $"{_apiRoot}/Sheet/Download/Get/{filename}?key={key}&attachment={attachment}";
        }

        /// <summary>
        /// Returns null for null properties. Otherwise it builds an eight-part path in which a
        /// missing number becomes -1 and a missing string becomes "na", and then lowercases that
        /// part.
        /// </summary>
        public string? GetFeatureImageApiUrl(IImageProperties imageProperties)
        {
            if (imageProperties == null)
            {
                return null;
            }

            // The order is Year, PhotoSri, RdName, Direction, Camera, ImageName, RdType, Series.
            // For example Year null, PhotoSri "AB", Series 3 and everything else null give
            // "-1/ab/na/na/na/na/na/3". Only this part is lowercased; the "api/Image/Feature/"
            // prefix is added afterwards.
            var url = $"{imageProperties.Year ?? -1}/{imageProperties?.PhotoSri ?? "na"}/{imageProperties?.RdName ?? "na"}/{imageProperties?.Direction ?? "na"}/{imageProperties?.Camera ?? "na"}/{imageProperties?.ImageName ?? "na"}/{imageProperties?.RdType ?? "na"}/{imageProperties?.Series ?? -1}".ToLower();

            return $"api/Image/Feature/{url}";
        }

        /// <summary>
        /// Uses the same eight-part path as GetFeatureImageApiUrl but does not return null: null
        /// properties yield "-1/na/na/na/na/na/na/-1" under the download-creation route.
        /// </summary>
        public string GetFeatureCreateApiUrl(IImageProperties imageProperties)
        {
            var url = $"{imageProperties?.Year ?? -1}/{imageProperties?.PhotoSri ?? "na"}/{imageProperties?.RdName ?? "na"}/{imageProperties?.Direction ?? "na"}/{imageProperties?.Camera ?? "na"}/{imageProperties?.ImageName ?? "na"}/{imageProperties?.RdType ?? "na"}/{imageProperties?.Series ?? -1}".ToLower();
            return $"api/Image/Feature/Download/Create/{url}";
        }

        /// <summary>
        /// Counterpart of GetSheetDownloadApiUrl for feature images; the filename and key are again
        /// inserted without encoding.
        /// </summary>
        public string? GetFeatureDownloadApiUrl(string filename, string key, bool attachment)
        {
            return $"{_apiRoot}/Image/Feature/Download/Get/{filename}?key={key}&attachment={attachment}";
        }

        /// <summary>
        /// Null selects the statewide report; any other value, including an empty string, selects
        /// the county route with the name as a path segment. The format enum is written by name
        /// into the query string.
        /// </summary>
        public string? GetMileageReportApiUrl(string? countyName, ReportFormat format)
        {
            if(countyName == null)
            {
                return $"{_apiRoot}/Report/StatewideMileage?format={format}";
            }
            else
            {
                return $"{_apiRoot}/Report/CountyMileage/{countyName}?format={format}";
            }
        }

        /// <summary>
        /// Fetches the signed-in user; a non-success status throws, and a success returns the
        /// unwrapped UserDto or null.
        /// </summary>
        public async Task<UserDto?> GetLoggedInUser()
        {
            var url = "api/App/User";
            var response = await RepositoryResponseService.GetJsonResponseAsync<UserDto>(url);

            if (!response.IsSuccessStatusCode)
            {
                throw new RepositoryResponseException(url, response);
            }

            return response.GetSuccessfulReturnValueOrDefault();
        }

        /// <summary>
        /// Its boolean reply is ignored; only the status matters, and a non-success status throws
        /// so the caller can tell the logout did not complete.
        /// </summary>
        public async Task Logout()
        {
            var url = "api/App/User/Logout";
            var response = await RepositoryResponseService.GetJsonResponseAsync<bool>(url);

            if (!response.IsSuccessStatusCode)
            {
                throw new RepositoryResponseException(url, response);
            }
        }

        /// <summary>
        /// Always adds "latts" and "patts", even when empty, so both collections must be non-null.
        /// It adds "features" only when a feature list is given and "uid" only when a user is
        /// given. Each list becomes a comma-joined ID string that QueryHelpers encodes, so
        /// landscape IDs 3 and 7 become "latts=3%2C7".
        /// </summary>
        private static string AddAttributes(string url, IEnumerable<AttributeOptionDto> landscapeAttributes, IEnumerable<AttributeOptionDto> portraitAttributes, IEnumerable<FeatureOptionDto>? features, UserDto? user)
        {
            var parameters = new Dictionary<string, string?>
            {
                { "latts", string.Join(',', landscapeAttributes.Select(v => v.DenormalizedAttributeId)) },
                { "patts", string.Join(',', portraitAttributes.Select(v => v.DenormalizedAttributeId)) },
            };

            if (features != null)
            {
                // A non-null but empty feature list still adds "features" with an empty value,
                // which differs from passing null, where the key is left out.
                parameters.Add("features", string.Join(',', features.Select(v => v.FeatureId)));
            }

            if (user != null)
            {
                parameters.Add("uid", user.Uid.ToString());
            }

            // AddQueryString joins every pair with the right separator and encodes the values, so
            // callers pass raw ID lists.
            url = QueryHelpers.AddQueryString(url, parameters);

            return url;
        }

        /// <summary>
        /// Fetches one curb by id within the segment's SRI and milepost range. This path shape of
        /// segment Sri, MpStart, MpEnd and then the item id is repeated for every feature type
        /// below.
        /// </summary>
        public async Task<IRepositoryResponse<CurbDto>> GetCurb(SLDSegmentDto segment, long curbId)
        {
            return await RepositoryResponseService.GetJsonResponseAsync<CurbDto>($"{_apiRoot}/Feature/Curb/{segment.Sri}/{segment.MpStart}/{segment.MpEnd}/{curbId}");
        }

        public async Task<IRepositoryResponse<CurbDto>> GetNextCurb(SLDSegmentDto segment, CurbDto curb)
        {
            // Steps forward from the current curb: the server gets the segment range plus the
            // curb's own Sri, ParentMpStart and RowIndex, which together mark the curb's position
            // in sequence.
            return await RepositoryResponseService.GetJsonResponseAsync<CurbDto>($"{_apiRoot}/Feature/Curb/Next/{segment.Sri}/{segment.MpStart}/{segment.MpEnd}/{curb.Sri}/{curb.ParentMpStart}/{curb.RowIndex}");
        }

        public async Task<IRepositoryResponse<CurbDto>> GetPriorCurb(SLDSegmentDto segment, CurbDto curb)
        {
            // Mirror of the Next lookup using the same position triple; only the "Prior" route
            // segment differs.
            return await RepositoryResponseService.GetJsonResponseAsync<CurbDto>($"{_apiRoot}/Feature/Curb/Prior/{segment.Sri}/{segment.MpStart}/{segment.MpEnd}/{curb.Sri}/{curb.ParentMpStart}/{curb.RowIndex}");
        }

        public async Task<IRepositoryResponse<CurbDto>> GetFirstCurb(SLDSegmentDto segment, CurbDto curb)
        {
            // First and Last need only the segment range and the curb's SRI, since the end of the
            // sequence does not depend on the current position.
            return await RepositoryResponseService.GetJsonResponseAsync<CurbDto>($"{_apiRoot}/Feature/Curb/First/{segment.Sri}/{segment.MpStart}/{segment.MpEnd}/{curb.Sri}");
        }

        public async Task<IRepositoryResponse<CurbDto>> GetLastCurb(SLDSegmentDto segment, CurbDto curb)
        {
            return await RepositoryResponseService.GetJsonResponseAsync<CurbDto>($"{_apiRoot}/Feature/Curb/Last/{segment.Sri}/{segment.MpStart}/{segment.MpEnd}/{curb.Sri}");
        }

        public async Task<IRepositoryResponse<CurbFeatureImageDto>> GetCurbFeatureImage(long curbId, string sri)
        {
            // Image lookups take the id first as a parameter but put the SRI first in the path,
            // e.g. curb 42 on SRI "ABC" requests "api/Feature/CurbImage/ABC/42".
            return await RepositoryResponseService.GetJsonResponseAsync<CurbFeatureImageDto>($"{_apiRoot}/Feature/CurbImage/{sri}/{curbId}");
        }

        public async Task<IRepositoryResponse<CurbRampIntersectionDto>> GetCurbRampIntersection(SLDSegmentDto segment, long curbRampId)
        {
            // Curb ramp intersections use the same id, Next, Prior, First and Last pattern as
            // curbs, under the "CurbRampIntersection" route.
            return await RepositoryResponseService.GetJsonResponseAsync<CurbRampIntersectionDto>($"{_apiRoot}/Feature/CurbRampIntersection/{segment.Sri}/{segment.MpStart}/{segment.MpEnd}/{curbRampId}");
        }

        public async Task<IRepositoryResponse<CurbRampIntersectionDto>> GetNextCurbRampIntersection(SLDSegmentDto segment, CurbRampIntersectionDto curbRampIntersection)
        {
            // The current intersection's Sri, ParentMpStart and RowIndex locate it so the server
            // can return the following one.
            return await RepositoryResponseService.GetJsonResponseAsync<CurbRampIntersectionDto>($"{_apiRoot}/Feature/CurbRampIntersection/Next/{segment.Sri}/{segment.MpStart}/{segment.MpEnd}/{curbRampIntersection.Sri}/{curbRampIntersection.ParentMpStart}/{curbRampIntersection.RowIndex}");
        }

        public async Task<IRepositoryResponse<CurbRampIntersectionDto>> GetPriorCurbRampIntersection(SLDSegmentDto segment, CurbRampIntersectionDto curbRampIntersection)
        {
            return await RepositoryResponseService.GetJsonResponseAsync<CurbRampIntersectionDto>($"{_apiRoot}/Feature/CurbRampIntersection/Prior/{segment.Sri}/{segment.MpStart}/{segment.MpEnd}/{curbRampIntersection.Sri}/{curbRampIntersection.ParentMpStart}/{curbRampIntersection.RowIndex}");
        }

        public async Task<IRepositoryResponse<CurbRampIntersectionDto>> GetFirstCurbRampIntersection(SLDSegmentDto segment, CurbRampIntersectionDto curbRampIntersection)
        {
            // Only the intersection's SRI is sent besides the segment range, as with the other
            // First and Last lookups.
            return await RepositoryResponseService.GetJsonResponseAsync<CurbRampIntersectionDto>($"{_apiRoot}/Feature/CurbRampIntersection/First/{segment.Sri}/{segment.MpStart}/{segment.MpEnd}/{curbRampIntersection.Sri}");
        }

        public async Task<IRepositoryResponse<CurbRampIntersectionDto>> GetLastCurbRampIntersection(SLDSegmentDto segment, CurbRampIntersectionDto curbRampIntersection)
        {
            return await RepositoryResponseService.GetJsonResponseAsync<CurbRampIntersectionDto>($"{_apiRoot}/Feature/CurbRampIntersection/Last/{segment.Sri}/{segment.MpStart}/{segment.MpEnd}/{curbRampIntersection.Sri}");
        }

        public async Task<IRepositoryResponse<IEnumerable<CurbRampFeatureImageDto>>> GetCurbRampFeatureImages(long clusterId, string sri)
        {
            // Unlike most image lookups, this one is keyed by a cluster id, uses the "CurbRamp"
            // route and returns a list of images.
            return await RepositoryResponseService.GetJsonResponseAsync<IEnumerable<CurbRampFeatureImageDto>>($"{_apiRoot}/Feature/CurbRamp/{sri}/{clusterId}");
        }

        public async Task<IRepositoryResponse<GuiderailDto>> GetGuiderail(SLDSegmentDto segment, long guiderailId)
        {
            // Guiderails follow the same id and navigation pattern under the "Guiderail" route.
            return await RepositoryResponseService.GetJsonResponseAsync<GuiderailDto>($"{_apiRoot}/Feature/Guiderail/{segment.Sri}/{segment.MpStart}/{segment.MpEnd}/{guiderailId}");
        }

        public async Task<IRepositoryResponse<GuiderailDto>> GetNextGuiderail(SLDSegmentDto segment, GuiderailDto guiderail)
        {
            // Position triple of Sri, ParentMpStart and RowIndex from the current guiderail, as in
            // the other Next lookups.
            return await RepositoryResponseService.GetJsonResponseAsync<GuiderailDto>($"{_apiRoot}/Feature/Guiderail/Next/{segment.Sri}/{segment.MpStart}/{segment.MpEnd}/{guiderail.Sri}/{guiderail.ParentMpStart}/{guiderail.RowIndex}");
        }

        public async Task<IRepositoryResponse<GuiderailDto>> GetPriorGuiderail(SLDSegmentDto segment, GuiderailDto guiderail)
        {
            return await RepositoryResponseService.GetJsonResponseAsync<GuiderailDto>($"{_apiRoot}/Feature/Guiderail/Prior/{segment.Sri}/{segment.MpStart}/{segment.MpEnd}/{guiderail.Sri}/{guiderail.ParentMpStart}/{guiderail.RowIndex}");
        }

        public async Task<IRepositoryResponse<GuiderailDto>> GetFirstGuiderail(SLDSegmentDto segment, GuiderailDto guiderail)
        {
            // SRI-only First lookup, scoped by the segment range.
            return await RepositoryResponseService.GetJsonResponseAsync<GuiderailDto>($"{_apiRoot}/Feature/Guiderail/First/{segment.Sri}/{segment.MpStart}/{segment.MpEnd}/{guiderail.Sri}");
        }

        public async Task<IRepositoryResponse<GuiderailDto>> GetLastGuiderail(SLDSegmentDto segment, GuiderailDto guiderail)
        {
            return await RepositoryResponseService.GetJsonResponseAsync<GuiderailDto>($"{_apiRoot}/Feature/Guiderail/Last/{segment.Sri}/{segment.MpStart}/{segment.MpEnd}/{guiderail.Sri}");
        }

        public async Task<IRepositoryResponse<IEnumerable<GuiderailFeatureImageDto>>> GetGuiderailFeatureImages(long guiderailId, string sri)
        {
            // Guiderail images come back as a list, where curb, attenuator and inlet image lookups
            // return a single DTO.
            return await RepositoryResponseService.GetJsonResponseAsync<IEnumerable<GuiderailFeatureImageDto>>($"{_apiRoot}/Feature/GuiderailImage/{sri}/{guiderailId}");
        }

        public async Task<IRepositoryResponse<AttenuatorDto>> GetAttenuator(SLDSegmentDto segment, long attenuatorId)
        {
            // Attenuators use the same id and navigation pattern under the "Attenuator" route.
            return await RepositoryResponseService.GetJsonResponseAsync<AttenuatorDto>($"{_apiRoot}/Feature/Attenuator/{segment.Sri}/{segment.MpStart}/{segment.MpEnd}/{attenuatorId}");
        }

        public async Task<IRepositoryResponse<AttenuatorDto>> GetNextAttenuator(SLDSegmentDto segment, AttenuatorDto attenuator)
        {
            // The current attenuator's position triple selects the following record.
            return await RepositoryResponseService.GetJsonResponseAsync<AttenuatorDto>($"{_apiRoot}/Feature/Attenuator/Next/{segment.Sri}/{segment.MpStart}/{segment.MpEnd}/{attenuator.Sri}/{attenuator.ParentMpStart}/{attenuator.RowIndex}");
        }

        public async Task<IRepositoryResponse<AttenuatorDto>> GetPriorAttenuator(SLDSegmentDto segment, AttenuatorDto attenuator)
        {
            return await RepositoryResponseService.GetJsonResponseAsync<AttenuatorDto>($"{_apiRoot}/Feature/Attenuator/Prior/{segment.Sri}/{segment.MpStart}/{segment.MpEnd}/{attenuator.Sri}/{attenuator.ParentMpStart}/{attenuator.RowIndex}");
        }

        public async Task<IRepositoryResponse<AttenuatorDto>> GetFirstAttenuator(SLDSegmentDto segment, AttenuatorDto attenuator)
        {
            return await RepositoryResponseService.GetJsonResponseAsync<AttenuatorDto>($"{_apiRoot}/Feature/Attenuator/First/{segment.Sri}/{segment.MpStart}/{segment.MpEnd}/{attenuator.Sri}");
        }

        public async Task<IRepositoryResponse<AttenuatorDto>> GetLastAttenuator(SLDSegmentDto segment, AttenuatorDto attenuator)
        {
            return await RepositoryResponseService.GetJsonResponseAsync<AttenuatorDto>($"{_apiRoot}/Feature/Attenuator/Last/{segment.Sri}/{segment.MpStart}/{segment.MpEnd}/{attenuator.Sri}");
        }

        public async Task<IRepositoryResponse<AttenuatorFeatureImageDto>> GetAttenuatorFeatureImage(long attenuatorId, string sri)
        {
            // Returns a single image DTO for one attenuator; the SRI precedes the id in the path.
            return await RepositoryResponseService.GetJsonResponseAsync<AttenuatorFeatureImageDto>($"{_apiRoot}/Feature/AttenuatorImage/{sri}/{attenuatorId}");
        }

        public async Task<IRepositoryResponse<InletDto>> GetInlet(SLDSegmentDto segment, long inletId)
        {
            // Inlets use the same id and navigation pattern under the "Inlet" route.
            return await RepositoryResponseService.GetJsonResponseAsync<InletDto>($"{_apiRoot}/Feature/Inlet/{segment.Sri}/{segment.MpStart}/{segment.MpEnd}/{inletId}");
        }

        public async Task<IRepositoryResponse<InletDto>> GetNextInlet(SLDSegmentDto segment, InletDto inlet)
        {
            // The current inlet's position triple selects the following record.
            return await RepositoryResponseService.GetJsonResponseAsync<InletDto>($"{_apiRoot}/Feature/Inlet/Next/{segment.Sri}/{segment.MpStart}/{segment.MpEnd}/{inlet.Sri}/{inlet.ParentMpStart}/{inlet.RowIndex}");
        }

        public async Task<IRepositoryResponse<InletDto>> GetPriorInlet(SLDSegmentDto segment, InletDto inlet)
        {
            return await RepositoryResponseService.GetJsonResponseAsync<InletDto>($"{_apiRoot}/Feature/Inlet/Prior/{segment.Sri}/{segment.MpStart}/{segment.MpEnd}/{inlet.Sri}/{inlet.ParentMpStart}/{inlet.RowIndex}");
        }

        public async Task<IRepositoryResponse<InletDto>> GetFirstInlet(SLDSegmentDto segment, InletDto inlet)
        {
            return await RepositoryResponseService.GetJsonResponseAsync<InletDto>($"{_apiRoot}/Feature/Inlet/First/{segment.Sri}/{segment.MpStart}/{segment.MpEnd}/{inlet.Sri}");
        }

        public async Task<IRepositoryResponse<InletDto>> GetLastInlet(SLDSegmentDto segment, InletDto inlet)
        {
            return await RepositoryResponseService.GetJsonResponseAsync<InletDto>($"{_apiRoot}/Feature/Inlet/Last/{segment.Sri}/{segment.MpStart}/{segment.MpEnd}/{inlet.Sri}");
        }

        public async Task<IRepositoryResponse<InletFeatureImageDto>> GetInletFeatureImage(long inletId, string sri)
        {
            // Single image DTO for one inlet, with the SRI before the id in the path.
            return await RepositoryResponseService.GetJsonResponseAsync<InletFeatureImageDto>($"{_apiRoot}/Feature/InletImage/{sri}/{inletId}");
        }

        public async Task<IRepositoryResponse<IslandDto>> GetIsland(SLDSegmentDto segment, long islandId)
        {
            // Islands use the same id and navigation pattern under the "Island" route.
            return await RepositoryResponseService.GetJsonResponseAsync<IslandDto>($"{_apiRoot}/Feature/Island/{segment.Sri}/{segment.MpStart}/{segment.MpEnd}/{islandId}");
        }

        public async Task<IRepositoryResponse<IslandDto>> GetNextIsland(SLDSegmentDto segment, IslandDto island)
        {
            // The current island's position triple selects the following record.
            return await RepositoryResponseService.GetJsonResponseAsync<IslandDto>($"{_apiRoot}/Feature/Island/Next/{segment.Sri}/{segment.MpStart}/{segment.MpEnd}/{island.Sri}/{island.ParentMpStart}/{island.RowIndex}");
        }

        public async Task<IRepositoryResponse<IslandDto>> GetPriorIsland(SLDSegmentDto segment, IslandDto island)
        {
            return await RepositoryResponseService.GetJsonResponseAsync<IslandDto>($"{_apiRoot}/Feature/Island/Prior/{segment.Sri}/{segment.MpStart}/{segment.MpEnd}/{island.Sri}/{island.ParentMpStart}/{island.RowIndex}");
        }

        public async Task<IRepositoryResponse<IslandDto>> GetFirstIsland(SLDSegmentDto segment, IslandDto island)
        {
            return await RepositoryResponseService.GetJsonResponseAsync<IslandDto>($"{_apiRoot}/Feature/Island/First/{segment.Sri}/{segment.MpStart}/{segment.MpEnd}/{island.Sri}");
        }

        public async Task<IRepositoryResponse<IslandDto>> GetLastIsland(SLDSegmentDto segment, IslandDto island)
        {
            return await RepositoryResponseService.GetJsonResponseAsync<IslandDto>($"{_apiRoot}/Feature/Island/Last/{segment.Sri}/{segment.MpStart}/{segment.MpEnd}/{island.Sri}");
        }

        public async Task<IRepositoryResponse<IslandFeatureImageDto>> GetIslandFeatureImage(long islandId, string sri)
        {
            // Single image DTO for one island, with the SRI before the id in the path.
            return await RepositoryResponseService.GetJsonResponseAsync<IslandFeatureImageDto>($"{_apiRoot}/Feature/IslandImage/{sri}/{islandId}");
        }

        public async Task<IRepositoryResponse<ManholeDto>> GetManhole(SLDSegmentDto segment, long manholeId)
        {
            // Manholes use the same id and navigation pattern under the "Manhole" route.
            return await RepositoryResponseService.GetJsonResponseAsync<ManholeDto>($"{_apiRoot}/Feature/Manhole/{segment.Sri}/{segment.MpStart}/{segment.MpEnd}/{manholeId}");
        }

        public async Task<IRepositoryResponse<ManholeDto>> GetNextManhole(SLDSegmentDto segment, ManholeDto manhole)
        {
            // The current manhole's position triple selects the following record.
            return await RepositoryResponseService.GetJsonResponseAsync<ManholeDto>($"{_apiRoot}/Feature/Manhole/Next/{segment.Sri}/{segment.MpStart}/{segment.MpEnd}/{manhole.Sri}/{manhole.ParentMpStart}/{manhole.RowIndex}");
        }

        public async Task<IRepositoryResponse<ManholeDto>> GetPriorManhole(SLDSegmentDto segment, ManholeDto manhole)
        {
            return await RepositoryResponseService.GetJsonResponseAsync<ManholeDto>($"{_apiRoot}/Feature/Manhole/Prior/{segment.Sri}/{segment.MpStart}/{segment.MpEnd}/{manhole.Sri}/{manhole.ParentMpStart}/{manhole.RowIndex}");
        }

        public async Task<IRepositoryResponse<ManholeDto>> GetFirstManhole(SLDSegmentDto segment, ManholeDto manhole)
        {
            return await RepositoryResponseService.GetJsonResponseAsync<ManholeDto>($"{_apiRoot}/Feature/Manhole/First/{segment.Sri}/{segment.MpStart}/{segment.MpEnd}/{manhole.Sri}");
        }

        public async Task<IRepositoryResponse<ManholeDto>> GetLastManhole(SLDSegmentDto segment, ManholeDto manhole)
        {
            return await RepositoryResponseService.GetJsonResponseAsync<ManholeDto>($"{_apiRoot}/Feature/Manhole/Last/{segment.Sri}/{segment.MpStart}/{segment.MpEnd}/{manhole.Sri}");
        }

        public async Task<IRepositoryResponse<ManholeFeatureImageDto>> GetManholeFeatureImage(long manholeId, string sri)
        {
            // Single image DTO for one manhole, with the SRI before the id in the path.
            return await RepositoryResponseService.GetJsonResponseAsync<ManholeFeatureImageDto>($"{_apiRoot}/Feature/ManholeImage/{sri}/{manholeId}");
        }

        public async Task<IRepositoryResponse<NoisewallDto>> GetNoisewall(SLDSegmentDto segment, long noisewallId)
        {
            // Noisewalls use the same id and navigation pattern under the "Noisewall" route.
            return await RepositoryResponseService.GetJsonResponseAsync<NoisewallDto>($"{_apiRoot}/Feature/Noisewall/{segment.Sri}/{segment.MpStart}/{segment.MpEnd}/{noisewallId}");
        }

        public async Task<IRepositoryResponse<NoisewallDto>> GetNextNoisewall(SLDSegmentDto segment, NoisewallDto noisewall)
        {
            // The current noisewall's position triple selects the following record.
            return await RepositoryResponseService.GetJsonResponseAsync<NoisewallDto>($"{_apiRoot}/Feature/Noisewall/Next/{segment.Sri}/{segment.MpStart}/{segment.MpEnd}/{noisewall.Sri}/{noisewall.ParentMpStart}/{noisewall.RowIndex}");
        }

        public async Task<IRepositoryResponse<NoisewallDto>> GetPriorNoisewall(SLDSegmentDto segment, NoisewallDto noisewall)
        {
            return await RepositoryResponseService.GetJsonResponseAsync<NoisewallDto>($"{_apiRoot}/Feature/Noisewall/Prior/{segment.Sri}/{segment.MpStart}/{segment.MpEnd}/{noisewall.Sri}/{noisewall.ParentMpStart}/{noisewall.RowIndex}");
        }

        public async Task<IRepositoryResponse<NoisewallDto>> GetFirstNoisewall(SLDSegmentDto segment, NoisewallDto noisewall)
        {
            return await RepositoryResponseService.GetJsonResponseAsync<NoisewallDto>($"{_apiRoot}/Feature/Noisewall/First/{segment.Sri}/{segment.MpStart}/{segment.MpEnd}/{noisewall.Sri}");
        }

        public async Task<IRepositoryResponse<NoisewallDto>> GetLastNoisewall(SLDSegmentDto segment, NoisewallDto noisewall)
        {
            return await RepositoryResponseService.GetJsonResponseAsync<NoisewallDto>($"{_apiRoot}/Feature/Noisewall/Last/{segment.Sri}/{segment.MpStart}/{segment.MpEnd}/{noisewall.Sri}");
        }

        public async Task<IRepositoryResponse<NoisewallFeatureImageDto>> GetNoisewallFeatureImage(long noisewallId, string sri)
        {
            // Single image DTO for one noisewall, with the SRI before the id in the path.
            return await RepositoryResponseService.GetJsonResponseAsync<NoisewallFeatureImageDto>($"{_apiRoot}/Feature/NoisewallImage/{sri}/{noisewallId}");
        }

        public async Task<IRepositoryResponse<SidewalkDto>> GetSidewalk(SLDSegmentDto segment, long sidewalkId)
        {
            // Sidewalks use the same id and navigation pattern under the "Sidewalk" route.
            return await RepositoryResponseService.GetJsonResponseAsync<SidewalkDto>($"{_apiRoot}/Feature/Sidewalk/{segment.Sri}/{segment.MpStart}/{segment.MpEnd}/{sidewalkId}");
        }

        public async Task<IRepositoryResponse<SidewalkDto>> GetNextSidewalk(SLDSegmentDto segment, SidewalkDto sidewalk)
        {
            // The current sidewalk's position triple selects the following record.
            return await RepositoryResponseService.GetJsonResponseAsync<SidewalkDto>($"{_apiRoot}/Feature/Sidewalk/Next/{segment.Sri}/{segment.MpStart}/{segment.MpEnd}/{sidewalk.Sri}/{sidewalk.ParentMpStart}/{sidewalk.RowIndex}");
        }

        public async Task<IRepositoryResponse<SidewalkDto>> GetPriorSidewalk(SLDSegmentDto segment, SidewalkDto sidewalk)
        {
            return await RepositoryResponseService.GetJsonResponseAsync<SidewalkDto>($"{_apiRoot}/Feature/Sidewalk/Prior/{segment.Sri}/{segment.MpStart}/{segment.MpEnd}/{sidewalk.Sri}/{sidewalk.ParentMpStart}/{sidewalk.RowIndex}");
        }

        public async Task<IRepositoryResponse<SidewalkDto>> GetFirstSidewalk(SLDSegmentDto segment, SidewalkDto sidewalk)
        {
            return await RepositoryResponseService.GetJsonResponseAsync<SidewalkDto>($"{_apiRoot}/Feature/Sidewalk/First/{segment.Sri}/{segment.MpStart}/{segment.MpEnd}/{sidewalk.Sri}");
        }

        public async Task<IRepositoryResponse<SidewalkDto>> GetLastSidewalk(SLDSegmentDto segment, SidewalkDto sidewalk)
        {
            return await RepositoryResponseService.GetJsonResponseAsync<SidewalkDto>($"{_apiRoot}/Feature/Sidewalk/Last/{segment.Sri}/{segment.MpStart}/{segment.MpEnd}/{sidewalk.Sri}");
        }

        public async Task<IRepositoryResponse<SidewalkFeatureImageDto>> GetSidewalkFeatureImage(long sidewalkId, string sri)
        {
            // Single image DTO for one sidewalk, with the SRI before the id in the path.
            return await RepositoryResponseService.GetJsonResponseAsync<SidewalkFeatureImageDto>($"{_apiRoot}/Feature/SidewalkImage/{sri}/{sidewalkId}");
        }

        public async Task<IRepositoryResponse<SignMountDto>> GetSignMount(SLDSegmentDto segment, long signMountId)
        {
            // Sign mounts use the same id and navigation pattern under the "SignMount" route.
            return await RepositoryResponseService.GetJsonResponseAsync<SignMountDto>($"{_apiRoot}/Feature/SignMount/{segment.Sri}/{segment.MpStart}/{segment.MpEnd}/{signMountId}");
        }

        public async Task<IRepositoryResponse<SignMountDto>> GetNextSignMount(SLDSegmentDto segment, SignMountDto signMount)
        {
            // The current sign mount's position triple selects the following record.
            return await RepositoryResponseService.GetJsonResponseAsync<SignMountDto>($"{_apiRoot}/Feature/SignMount/Next/{segment.Sri}/{segment.MpStart}/{segment.MpEnd}/{signMount.Sri}/{signMount.ParentMpStart}/{signMount.RowIndex}");
        }

        public async Task<IRepositoryResponse<SignMountDto>> GetPriorSignMount(SLDSegmentDto segment, SignMountDto signMount)
        {
            return await RepositoryResponseService.GetJsonResponseAsync<SignMountDto>($"{_apiRoot}/Feature/SignMount/Prior/{segment.Sri}/{segment.MpStart}/{segment.MpEnd}/{signMount.Sri}/{signMount.ParentMpStart}/{signMount.RowIndex}");
        }

        public async Task<IRepositoryResponse<SignMountDto>> GetFirstSignMount(SLDSegmentDto segment, SignMountDto signMount)
        {
            return await RepositoryResponseService.GetJsonResponseAsync<SignMountDto>($"{_apiRoot}/Feature/SignMount/First/{segment.Sri}/{segment.MpStart}/{segment.MpEnd}/{signMount.Sri}");
        }

        public async Task<IRepositoryResponse<SignMountDto>> GetLastSignMount(SLDSegmentDto segment, SignMountDto signMount)
        {
            return await RepositoryResponseService.GetJsonResponseAsync<SignMountDto>($"{_apiRoot}/Feature/SignMount/Last/{segment.Sri}/{segment.MpStart}/{segment.MpEnd}/{signMount.Sri}");
        }

        public async Task<IRepositoryResponse<IEnumerable<SignFeatureImageDto>>> GetSignFeatureImages(long signMountId, string sri)
        {
            // Unlike the other image lookups, the mount id travels as a "signMountId" query
            // parameter on the "Sign" route, and the reply is a list because one mount can carry
            // several signs.
            return await RepositoryResponseService.GetJsonResponseAsync<IEnumerable<SignFeatureImageDto>>($"{_apiRoot}/Feature/Sign/{sri}?signMountId={signMountId}");
        }

        #endregion
    }
}
