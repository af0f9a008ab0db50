/*
 * Holds the client-wide selections (category, road, segment, scale, basemap, features, attributes,
 * user and the route filter) as properties. Each property raises its own event synchronously after
 * the field is written, so a handler always reads the new value. Components subscribe to the
 * events they need and write the properties to broadcast a change, so one component's choice can
 * drive another's reload. Four events have no property: SheetLoaded and MapLoaded come from
 * script, and SelectedAttributesChanged and NavigateToNewSegment fire only when their Raise
 * methods are called.
 */
using Microsoft.JSInterop;
using SLDWebBlazor.Client.Dtos;
using SLDWebBlazor.Client.Utils;
using SLDWebBlazor.Shared.Dtos;
using SLDWebBlazor.Shared.Utils;
using System.Collections.ObjectModel;

namespace SLDWebBlazor.Client.Services;

/// <summary>
/// The state shared by the components. Each setter raises its Changed event, only when the value
/// changes (by the type's own ==); the page script calls RaiseSheetLoaded and RaiseMapLoaded.
/// </summary>
public class ApplicationState : IApplicationState
{
    private ReadOnlyCollection<SLDCategoryDto> _categories;
    private SLDCategoryDto _selectedCategory;
    private ReadOnlyCollection<SLDRoadDto> _roads;
    private SLDRoadDto _selectedRoad;
    private VideoLogRouteDto _selectedVideoLogRoute;
    private ReadOnlyCollection<SLDSegmentDto> _segments;
    private SLDSegmentDto _selectedSegment;
    /// <summary>
    /// These are the values before any component writes them: Scale4, the first entry of
    /// MapUtils.Basemaps (read once when this object is built), and mileposts shown.
    /// </summary>
    private SheetScale _selectedScale = SheetScale.Scale4;
    private SheetLegendType _selectedLegendType;
    private BasemapDto _selectedBasemap = MapUtils.Basemaps[0];
    private IEnumerable<FeatureOptionDto> _features;
    private bool _featureSelectorVisible;
    private IEnumerable<AttributeOptionDto> _attributes;
    private bool _attributeSelectorVisible;
    private FeatureDetailDto _selectedFeatureDetail;
    private FeatureImageBaseDto _selectedFeatureImage;
    private bool _milepostValuesVisible = true;
    private UserDto _user;

    public ReadOnlyCollection<SLDCategoryDto> Categories
    {
        get => _categories;
        set
        {
            // Collections compare by reference, so assigning a new collection with the same items
            // still raises the event, while assigning the same instance again does not.
            if (_categories == value)
                return;
            _categories = value;
            CategoriesChanged?.Invoke(this, EventArgs.Empty);
        }
    }
    public event EventHandler CategoriesChanged;

    public SLDCategoryDto SelectedCategory
    {
        get => _selectedCategory;
        set
        {
            // The event is raised after the assignment, so a handler that reads SelectedCategory,
            // or writes another property in turn, sees the new category. A handler that writes
            // this property back to its current value does nothing, so it cannot raise the event
            // again.
            if (_selectedCategory == value)
                return;
            _selectedCategory = value;
            SelectedCategoryChanged?.Invoke(this, EventArgs.Empty);
        }
    }
    public event EventHandler SelectedCategoryChanged;

    public ReadOnlyCollection<SLDRoadDto> Roads
    {
        get => _roads;
        set
        {
            if (_roads == value)
                return;
            _roads = value;
            RoadsChanged?.Invoke(this, EventArgs.Empty);
        }
    }
    public event EventHandler RoadsChanged;

    public SLDRoadDto SelectedRoad
    {
        get => _selectedRoad;
        set
        {
            if (_selectedRoad == value)
                return;
            _selectedRoad = value;
            SelectedRoadChanged?.Invoke(this, EventArgs.Empty);
        }
    }
    public event EventHandler SelectedRoadChanged;

    public VideoLogRouteDto SelectedVideoLogRoute
    {
        get => _selectedVideoLogRoute;
        set
        {
            if (_selectedVideoLogRoute == value)
                return;
            _selectedVideoLogRoute = value;
            SelectedVideoLogRouteChanged?.Invoke(this, EventArgs.Empty);
        }
    }
    public event EventHandler SelectedVideoLogRouteChanged;

    public ReadOnlyCollection<SLDSegmentDto> Segments
    {
        get => _segments;
        set
        {
            if (_segments == value)
                return;
            _segments = value;
            SegmentsChanged?.Invoke(this, EventArgs.Empty);
        }
    }
    public event EventHandler SegmentsChanged;

    public SLDSegmentDto SelectedSegment
    {
        get => _selectedSegment;
        set
        {
            // Starts as null until a segment is chosen; SignViewer reads its Sri without a null
            // check.
            if (_selectedSegment == value)
                return;
            _selectedSegment = value;
            SelectedSegmentChanged?.Invoke(this, EventArgs.Empty);
        }
    }
    public event EventHandler SelectedSegmentChanged;

    public SheetScale SelectedScale
    {
        get => _selectedScale;
        set
        {
            if (_selectedScale == value)
                return;
            _selectedScale = value;
            SelectedScaleChanged?.Invoke(this, EventArgs.Empty);
        }
    }
    public event EventHandler SelectedScaleChanged;

    public SheetLegendType SelectedLegendType
    {
        get => _selectedLegendType;
        set
        {
            if (_selectedLegendType == value)
                return;
            _selectedLegendType = value;
            SelectedLegendTypeChanged?.Invoke(this, EventArgs.Empty);
        }
    }
    public event EventHandler SelectedLegendTypeChanged;

    public BasemapDto SelectedBasemap
    {
        get => _selectedBasemap;
        set
        {
            if (_selectedBasemap == value)
                return;
            _selectedBasemap = value;
            SelectedBasemapChanged?.Invoke(this, EventArgs.Empty);
        }
    }
    public event EventHandler SelectedBasemapChanged;

    /// <summary>
    /// Features and Attributes are sequences compared by reference; a deferred LINQ query assigned
    /// here runs again in every handler that enumerates it.
    /// </summary>
    public IEnumerable<FeatureOptionDto> Features
    {
        get => _features;
        set
        {
            if (_features == value)
                return;
            _features = value;
            FeaturesChanged?.Invoke(this, EventArgs.Empty);
        }
    }
    public event EventHandler FeaturesChanged;

    /// <summary>
    /// The visibility events fire only on a real flip, so closing a selector that is already hidden
    /// raises nothing.
    /// </summary>
    public bool FeatureSelectorVisible
    {
        get => _featureSelectorVisible;
        set
        {
            if (_featureSelectorVisible == value)
                return;
            _featureSelectorVisible = value;
            FeatureSelectorVisibilityChanged?.Invoke(this, EventArgs.Empty);
        }
    }
    public event EventHandler FeatureSelectorVisibilityChanged;

    public IEnumerable<AttributeOptionDto> Attributes
    {
        get => _attributes;
        set
        {
            if (_attributes == value)
                return;
            _attributes = value;
            AttributesChanged?.Invoke(this, EventArgs.Empty);
        }
    }
    public event EventHandler AttributesChanged;

    public bool AttributeSelectorVisible
    {
        get => _attributeSelectorVisible;
        set
        {
            if (_attributeSelectorVisible == value)
                return;
            _attributeSelectorVisible = value;
            AttributeSelectorVisibilityChanged?.Invoke(this, EventArgs.Empty);
        }
    }
    public event EventHandler AttributeSelectorVisibilityChanged;

    public FeatureDetailDto SelectedFeatureDetail
    {
        get => _selectedFeatureDetail;
        set
        {
            if (_selectedFeatureDetail == value)
                return;
            _selectedFeatureDetail = value;
            SelectedFeatureDetailChanged?.Invoke(this, EventArgs.Empty);
        }
    }
    public event EventHandler SelectedFeatureDetailChanged;

    /// <summary>
    /// SignViewer reads this through an as cast, so an image of another feature type makes its
    /// selected sign null.
    /// </summary>
    public FeatureImageBaseDto SelectedFeatureImage
    {
        get => _selectedFeatureImage;
        set
        {
            if (_selectedFeatureImage == value)
                return;
            _selectedFeatureImage = value;
            SelectedFeatureImageChanged?.Invoke(this, EventArgs.Empty);
        }
    }
    public event EventHandler SelectedFeatureImageChanged;

    public bool MilepostValuesVisible
    {
        get => _milepostValuesVisible;
        set
        {
            if (_milepostValuesVisible == value)
                return;
            _milepostValuesVisible = value;
            MilepostValuesVisibilityChanged?.Invoke(this, EventArgs.Empty);
        }
    }
    public event EventHandler MilepostValuesVisibilityChanged;

    public UserDto User
    {
        get => _user;
        set
        {
            if (_user == value)
                return;
            _user = value;
            UserChanged?.Invoke(this, EventArgs.Empty);
        }
    }
    public event EventHandler UserChanged;

    /// <summary>
    /// Get-only and created with this object, the filter is never replaced, so subscribers attach
    /// to its FilterChanged and IsFilteringChanged once and read its properties on each event.
    /// </summary>
    public RouteFilterDto Filter { get; } = new();

    public event EventHandler SheetLoaded;
    public event EventHandler MapLoaded;
    public event EventHandler SelectedAttributesChanged;
    public event EventHandler<NavigateToNewSegmentEventArgs> NavigateToNewSegment;

    /// <summary>
    /// JSInvokable exposes this method to JavaScript under its .NET name, so renaming it breaks the
    /// script calls that use that name.
    /// </summary>
    [JSInvokable]
    public void RaiseSheetLoaded() => SheetLoaded?.Invoke(this, EventArgs.Empty);

    [JSInvokable]
    public void RaiseMapLoaded() => MapLoaded?.Invoke(this, EventArgs.Empty);

    /// <summary>
    /// Nothing here tracks the attribute selection, so whoever changes it must call this to notify
    /// listeners.
    /// </summary>
    public void RaiseSelectedAttributesChanged() => SelectedAttributesChanged?.Invoke(this, EventArgs.Empty);

    /// <summary>
    /// The caller's sender and event args pass through unchanged, so handlers see the component
    /// that asked for the navigation rather than this object.
    /// </summary>
    public void RaiseNavigateToNewSegment(object sender, NavigateToNewSegmentEventArgs eventArgs)
        => NavigateToNewSegment?.Invoke(sender, eventArgs);
}
