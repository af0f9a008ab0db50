/*
 * Declares the client's data-access contract over the api. Most reads are async and return an
 * IRepositoryResponse<T>, which carries the status code, reason phrase, validation flag, failure
 * content and exception alongside the value, so callers check success before reading it. A few
 * members return a bare DTO, a bool or a URL string instead. The feature kinds (curbs, curb ramp
 * intersections, guiderails, attenuators, inlets, islands, manholes, noisewalls, sidewalks and
 * sign mounts) share one shape: fetch by id within a segment, step Next, Prior, First or Last from
 * a current item, and load images by id and sri. Two response interfaces follow: an untyped one
 * for status and failure, and a generic one that adds the value accessors.
 */
using SLDWebBlazor.Client.Dtos;
using SLDWebBlazor.Client.Utils;
using SLDWebBlazor.Shared.Dtos;
using SLDWebBlazor.Shared.Utils;
using System.Net.Http.Json;

namespace SLDWebBlazor.Client.Services;

/// <summary>
/// Encapsulates the business logic that deals with reading data from the
/// database (via the api).
/// </summary>
public interface IRepository
{

    /// <summary>
    /// Takes no arguments and yields the full category list, wrapped like the other list reads.
    /// </summary>
    Task<IRepositoryResponse<IEnumerable<SLDCategoryDto>>> GetCategories();

    /// <summary>
    /// Roads are narrowed by an int category id; GetQuickSearchRoads takes the same id together
    /// with a RouteFilterDto and a SheetScale.
    /// </summary>
    Task<IRepositoryResponse<IEnumerable<SLDRoadDto>>> GetRoads(int categoryId);

    /// <summary>
    /// Segments are keyed by the sri string together with a SheetScale, so a different scale needs
    /// a separate call.
    /// </summary>
    Task<IRepositoryResponse<IEnumerable<SLDSegmentDto>>> GetSegments(string sri, SheetScale scale);

    /// <summary>
    /// Three overloads find a nearest segment: by sri, scale and decimal milepost; by latitude and
    /// longitude with a search distance and unit string; or by a GeoLocateAddressDto with the same
    /// distance and unit. Only this first one wraps its result, so the other two expose no status
    /// code, reason phrase or validation detail to inspect.
    /// </summary>
    Task<IRepositoryResponse<SLDSegmentDto>> GetNearestSegment(string sri, SheetScale scale, decimal milepost);

    /// <summary>
    /// The unit is free text with no enum constraining it, and the result is the bare
    /// GeoLocateSLDSegmentDto.
    /// </summary>
    Task<GeoLocateSLDSegmentDto> GetNearestSegment(decimal latTarget, decimal lonTarget, decimal distance, string unit, SheetScale scale);

    Task<GeoLocateAddressSegmentDto> GetNearestSegment(GeoLocateAddressDto address, decimal distance, string unit, SheetScale scale);

    /// <summary>
    /// Looks up the video-log route by sri alone, with no scale argument, unlike GetSegments.
    /// </summary>
    Task<IRepositoryResponse<VideoLogRouteDto>> GetVideoLogRoute(string sri);

    /// <summary>
    /// Takes the same decimal latitude and longitude pair as the coordinate overload of
    /// GetNearestSegment and, like it, returns an unwrapped DTO.
    /// </summary>
    Task<ReverseGeoLocateAddressDto> GetAddress(decimal latTarget, decimal lonTarget);

    /// <summary>
    /// Both option lists take no parameters; IApplicationState.Features and Attributes hold these
    /// same option types.
    /// </summary>
    Task<IRepositoryResponse<IEnumerable<FeatureOptionDto>>> GetFeatureOptions();

    Task<IRepositoryResponse<IEnumerable<AttributeOptionDto>>> GetAttributeOptions();

    /// <summary>
    /// Takes the feature by name and a start and end milepost within a segment's sri, and returns
    /// bare FeatureDto items with no response wrapper.
    /// </summary>
    Task<IEnumerable<FeatureDto>> GetFeatureGps(string featureName, string segmentSri, decimal segmentMpStart, decimal segmentMpEnd);

    /// <summary>
    /// Each feature kind from here on follows one pattern: Get takes a long id within a segment,
    /// while Next, Prior, First and Last take the segment and the current DTO rather than an id.
    /// The caller must therefore already hold a loaded item to step from. Images are then fetched
    /// by id and sri.
    /// </summary>
    Task<IRepositoryResponse<CurbDto>> GetCurb(SLDSegmentDto segment, long curbId);

    Task<IRepositoryResponse<CurbDto>> GetNextCurb(SLDSegmentDto segment, CurbDto curb);

    Task<IRepositoryResponse<CurbDto>> GetPriorCurb(SLDSegmentDto segment, CurbDto curb);

    Task<IRepositoryResponse<CurbDto>> GetFirstCurb(SLDSegmentDto segment, CurbDto curb);

    Task<IRepositoryResponse<CurbDto>> GetLastCurb(SLDSegmentDto segment, CurbDto curb);

    /// <summary>
    /// Gets the feature image for a curb.
    /// </summary>
    /// <param name="curbId">The curb id.</param>
    /// <param name="sri">The sri.</param>
    Task<IRepositoryResponse<CurbFeatureImageDto>> GetCurbFeatureImage(long curbId, string sri);

    /// <summary>
    /// Curb ramp intersections step the same way, but their images are fetched by cluster id rather
    /// than by the intersection id, and they come back as a list.
    /// </summary>
    Task<IRepositoryResponse<CurbRampIntersectionDto>> GetCurbRampIntersection(SLDSegmentDto segment, long curbRampId);

    Task<IRepositoryResponse<CurbRampIntersectionDto>> GetNextCurbRampIntersection(SLDSegmentDto segment, CurbRampIntersectionDto curbRampIntersection);

    Task<IRepositoryResponse<CurbRampIntersectionDto>> GetPriorCurbRampIntersection(SLDSegmentDto segment, CurbRampIntersectionDto curbRampIntersection);

    Task<IRepositoryResponse<CurbRampIntersectionDto>> GetFirstCurbRampIntersection(SLDSegmentDto segment, CurbRampIntersectionDto curbRampIntersection);

    Task<IRepositoryResponse<CurbRampIntersectionDto>> GetLastCurbRampIntersection(SLDSegmentDto segment, CurbRampIntersectionDto curbRampIntersection);

    /// <summary>
    /// Gets the feature images for a curb ramp cluster.
    /// </summary>
    /// <param name="clusterId">The curb ramp cluster id.</param>
    /// <param name="sri">The sri.</param>
    Task<IRepositoryResponse<IEnumerable<CurbRampFeatureImageDto>>> GetCurbRampFeatureImages(long clusterId, string sri);

    /// <summary>
    /// Guiderail images come back as a list. Curb, attenuator, inlet, island, manhole, noisewall
    /// and sidewalk images each come back as a single image DTO instead.
    /// </summary>
    Task<IRepositoryResponse<GuiderailDto>> GetGuiderail(SLDSegmentDto segment, long guiderailId);

    Task<IRepositoryResponse<GuiderailDto>> GetNextGuiderail(SLDSegmentDto segment, GuiderailDto guiderail);

    Task<IRepositoryResponse<GuiderailDto>> GetPriorGuiderail(SLDSegmentDto segment, GuiderailDto guiderail);

    Task<IRepositoryResponse<GuiderailDto>> GetFirstGuiderail(SLDSegmentDto segment, GuiderailDto guiderail);

    Task<IRepositoryResponse<GuiderailDto>> GetLastGuiderail(SLDSegmentDto segment, GuiderailDto guiderail);

    Task<IRepositoryResponse<IEnumerable<GuiderailFeatureImageDto>>> GetGuiderailFeatureImages(long guiderailId, string sri);

    Task<IRepositoryResponse<AttenuatorDto>> GetAttenuator(SLDSegmentDto segment, long attenuatorId);

    Task<IRepositoryResponse<AttenuatorDto>> GetNextAttenuator(SLDSegmentDto segment, AttenuatorDto attenuator);

    Task<IRepositoryResponse<AttenuatorDto>> GetPriorAttenuator(SLDSegmentDto segment, AttenuatorDto attenuator);

    Task<IRepositoryResponse<AttenuatorDto>> GetFirstAttenuator(SLDSegmentDto segment, AttenuatorDto attenuator);

    Task<IRepositoryResponse<AttenuatorDto>> GetLastAttenuator(SLDSegmentDto segment, AttenuatorDto attenuator);

    Task<IRepositoryResponse<AttenuatorFeatureImageDto>> GetAttenuatorFeatureImage(long attenuatorId, string sri);

    Task<IRepositoryResponse<InletDto>> GetInlet(SLDSegmentDto segment, long inletId);

    Task<IRepositoryResponse<InletDto>> GetNextInlet(SLDSegmentDto segment, InletDto inlet);

    Task<IRepositoryResponse<InletDto>> GetPriorInlet(SLDSegmentDto segment, InletDto inlet);

    Task<IRepositoryResponse<InletDto>> GetFirstInlet(SLDSegmentDto segment, InletDto inlet);

    Task<IRepositoryResponse<InletDto>> GetLastInlet(SLDSegmentDto segment, InletDto inlet);

    Task<IRepositoryResponse<InletFeatureImageDto>> GetInletFeatureImage(long inletId, string sri);

    Task<IRepositoryResponse<IslandDto>> GetIsland(SLDSegmentDto segment, long islandId);

    Task<IRepositoryResponse<IslandDto>> GetNextIsland(SLDSegmentDto segment, IslandDto island);

    Task<IRepositoryResponse<IslandDto>> GetPriorIsland(SLDSegmentDto segment, IslandDto island);

    Task<IRepositoryResponse<IslandDto>> GetFirstIsland(SLDSegmentDto segment, IslandDto island);

    Task<IRepositoryResponse<IslandDto>> GetLastIsland(SLDSegmentDto segment, IslandDto island);

    Task<IRepositoryResponse<IslandFeatureImageDto>> GetIslandFeatureImage(long islandId, string sri);

    Task<IRepositoryResponse<ManholeDto>> GetManhole(SLDSegmentDto segment, long manholeId);

    Task<IRepositoryResponse<ManholeDto>> GetNextManhole(SLDSegmentDto segment, ManholeDto manhole);

    Task<IRepositoryResponse<ManholeDto>> GetPriorManhole(SLDSegmentDto segment, ManholeDto manhole);

    Task<IRepositoryResponse<ManholeDto>> GetFirstManhole(SLDSegmentDto segment, ManholeDto manhole);

    Task<IRepositoryResponse<ManholeDto>> GetLastManhole(SLDSegmentDto segment, ManholeDto manhole);

    Task<IRepositoryResponse<ManholeFeatureImageDto>> GetManholeFeatureImage(long manholeId, string sri);

    Task<IRepositoryResponse<NoisewallDto>> GetNoisewall(SLDSegmentDto segment, long noisewallId);

    Task<IRepositoryResponse<NoisewallDto>> GetNextNoisewall(SLDSegmentDto segment, NoisewallDto noisewall);

    Task<IRepositoryResponse<NoisewallDto>> GetPriorNoisewall(SLDSegmentDto segment, NoisewallDto noisewall);

    Task<IRepositoryResponse<NoisewallDto>> GetFirstNoisewall(SLDSegmentDto segment, NoisewallDto noisewall);

    Task<IRepositoryResponse<NoisewallDto>> GetLastNoisewall(SLDSegmentDto segment, NoisewallDto noisewall);

    Task<IRepositoryResponse<NoisewallFeatureImageDto>> GetNoisewallFeatureImage(long noisewallId, string sri);

    Task<IRepositoryResponse<SidewalkDto>> GetSidewalk(SLDSegmentDto segment, long sidewalkId);

    Task<IRepositoryResponse<SidewalkDto>> GetNextSidewalk(SLDSegmentDto segment, SidewalkDto sidewalk);

    Task<IRepositoryResponse<SidewalkDto>> GetPriorSidewalk(SLDSegmentDto segment, SidewalkDto sidewalk);

    Task<IRepositoryResponse<SidewalkDto>> GetFirstSidewalk(SLDSegmentDto segment, SidewalkDto sidewalk);

    Task<IRepositoryResponse<SidewalkDto>> GetLastSidewalk(SLDSegmentDto segment, SidewalkDto sidewalk);

    Task<IRepositoryResponse<SidewalkFeatureImageDto>> GetSidewalkFeatureImage(long sidewalkId, string sri);

    /// <summary>
    /// Sign mounts step like the other features, but their images come from GetSignFeatureImages,
    /// which is keyed by the sign mount id and returns a list.
    /// </summary>
    Task<IRepositoryResponse<SignMountDto>> GetSignMount(SLDSegmentDto segment, long signMountId);

    Task<IRepositoryResponse<SignMountDto>> GetNextSignMount(SLDSegmentDto segment, SignMountDto signMount);

    Task<IRepositoryResponse<SignMountDto>> GetPriorSignMount(SLDSegmentDto segment, SignMountDto signMount);

    Task<IRepositoryResponse<SignMountDto>> GetFirstSignMount(SLDSegmentDto segment, SignMountDto signMount);

    Task<IRepositoryResponse<SignMountDto>> GetLastSignMount(SLDSegmentDto segment, SignMountDto signMount);

    Task<IRepositoryResponse<IEnumerable<SignFeatureImageDto>>> GetSignFeatureImages(long signMountId, string sri);

    /// <summary>
    /// Gets a generic feature.
    /// </summary>
    /// <param name="featureType">Type of the feature.</param>
    /// <param name="id">The identifier.</param>
    Task<IRepositoryResponse<GenericFeatureDto>> GetGenericFeature(string featureType, int id);

    /// <summary>
    /// Counties and municipalities are parameterless lists; GetMileageReportApiUrl takes a county
    /// name as a plain string.
    /// </summary>
    Task<IRepositoryResponse<IEnumerable<CountyDto>>> GetCounties();

    Task<IRepositoryResponse<IEnumerable<MunicipalityDto>>> GetMunicipalities();

    /// <summary>
    /// The quick-search methods mirror GetCategories, GetRoads and GetSegments, adding a
    /// RouteFilterDto and a SheetScale to each step. IApplicationState.Filter holds a
    /// RouteFilterDto of the same type.
    /// </summary>
    Task<IRepositoryResponse<IEnumerable<SLDCategoryDto>>> GetQuickSearchCategories(RouteFilterDto routeFilter, SheetScale scale);

    Task<IRepositoryResponse<IEnumerable<SLDRoadDto>>> GetQuickSearchRoads(RouteFilterDto routeFilter, int categoryId, SheetScale scale);

    Task<IRepositoryResponse<IEnumerable<SLDSegmentDto>>> GetQuickSearchSegments(RouteFilterDto routeFilter, string sri, SheetScale scale);

    /// <summary>
    /// The bool arrives inside the response wrapper, so the call's status can be checked separately
    /// from the value.
    /// </summary>
    Task<IRepositoryResponse<bool>> ClearServerCache();

    /// <summary>
    /// diagKey defaults to null, so callers may omit it; IServerState.ReInitialize takes a diagKey
    /// string as well.
    /// </summary>
    Task<IRepositoryResponse<DiagnosticsDto>> GetDiagnostics(string diagKey = null);

    /// <summary>
    /// Returns an unwrapped bool, so no status code or exception detail comes with it.
    /// </summary>
    Task<bool> IsDatabaseAccessible();

    /// <summary>
    /// Both sheet members take the same seven arguments, with landscape and portrait attributes as
    /// separate lists. GetSheet returns the sheet as a wrapped string, while GetSheetApiUrl returns
    /// only the address; their parameter lists match one for one.
    /// </summary>
    Task<IRepositoryResponse<string>> GetSheet(bool selfContainedSheet, SLDSegmentDto segment, SheetLegendType legendType, IEnumerable<AttributeOptionDto> landscapeAttributes, IEnumerable<AttributeOptionDto> portraitAttributes, IEnumerable<FeatureOptionDto> features, UserDto user);

    /// <summary>
    /// Returns a string directly rather than a Task.
    /// </summary>
    string GetSheetApiUrl(bool selfContainedSheet, SLDSegmentDto segment, SheetLegendType legendType, IEnumerable<AttributeOptionDto> landscapeAttributes, IEnumerable<AttributeOptionDto> portraitAttributes, IEnumerable<FeatureOptionDto> features, UserDto user);

    /// <summary>
    /// Returns a url that can be used to download a file from the server.
    /// This result of this method should be invoked within a Windows.location
    /// call to triggeer the download.
    /// </summary>
    /// <param name="filename">The filename.</param>
    /// <param name="key">The key.</param>
    string GetSheetDownloadApiUrl(string filename, string key, bool attachment);

    /// <summary>
    /// Gets the feature image API URL.
    /// </summary>
    /// <param name="imageProperties">The image properties.</param>
    string GetFeatureImageApiUrl(IImageProperties imageProperties);

    /// <summary>
    /// Gets the feature create API URL.
    /// </summary>
    /// <param name="imageProperties">The image properties.</param>
    string GetFeatureCreateApiUrl(IImageProperties imageProperties);

    /// <summary>
    /// Has the same filename, key and attachment shape as GetSheetDownloadApiUrl.
    /// </summary>
    string GetFeatureDownloadApiUrl(string filename, string key, bool attachment);

    /// <summary>
    /// Takes a county name string and a ReportFormat. ReportFormat has no zero member, so an unset
    /// value matches none of its names.
    /// </summary>
    string GetMileageReportApiUrl(string countyName, ReportFormat format);

    /// <summary>
    /// Returns an unwrapped UserDto, the same type that IApplicationState.User holds.
    /// </summary>
    Task<UserDto> GetLoggedInUser();

    Task Logout();

}

/// <summary>
/// This untyped base lets code read status and failure details without knowing T, as the callbacks
/// in IRepositoryResponseService do.
/// </summary>
public interface IRepositoryResponse
{
    System.Net.HttpStatusCode StatusCode { get; }

    bool IsSuccessStatusCode { get; }

    string ReasonPhrase { get; }

    /// <summary>
    /// True if the api call failed with a validation error.
    /// </summary>
    bool HasValidationErrors { get; }

    /// <summary>
    /// Not null if the api call failed with an exception.  Check the exception
    /// for details.
    /// </summary>
    Exception Exception { get; }

    /// <summary>
    /// Returns the content of the call (as a string) if the call failed with a validation error
    /// </summary>
    string FailureContent { get; }

}


/// <summary>
/// Adds three ways to read the value: the ReturnValue property, a Try form with an out parameter,
/// and an OrDefault form.
/// </summary>
public interface IRepositoryResponse<T> : IRepositoryResponse
{

    /// <summary>
    /// Either the return value of the api call, or throws an exception
    /// if the call was bad.  Check the StatusCode property before calling it.
    ///
    /// Use TryGetSuccessfulReturnValue() instead of this method to avoid dealing
    /// with exceptions.
    /// </summary>
    T ReturnValue { get; }

    bool TryGetSuccessfulReturnValue(out T retval);

    /// <summary>
    /// Where this yields default(T), that is null for reference types and false for bool. For
    /// IRepositoryResponse&lt;bool&gt;, such as ClearServerCache, a false result alone therefore
    /// doesn't show whether the call succeeded, so check IsSuccessStatusCode.
    /// </summary>
    T GetSuccessfulReturnValueOrDefault();

}
