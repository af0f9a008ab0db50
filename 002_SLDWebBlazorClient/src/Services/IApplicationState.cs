using SLDWebBlazor.Client.Dtos;
using SLDWebBlazor.Shared.Dtos;
using SLDWebBlazor.Shared.Utils;
using System.Collections.ObjectModel;

namespace SLDWebBlazor.Client.Services;

/// <summary>
/// Encapsulates state that is shared by more than one component.  State values should
/// be exposed via properties, and a cooresponding event defined which is raised when that
/// property chages its value.  Note that in most cases the events should *not* be raised
/// from the property setter/getter, but rather from specific event handlers that make that
/// decission (e.g. the SelectedCategory event should be raised from the code that handles
/// changes to the Selected Category).
///
/// This interface exists so that components can be easily unit tested.  Its injected
/// into components and is implemented as a singleton service.
///
/// Don't shy away from creating events (and handlers) to map events from one state object to
/// another, when needed.  E.g. raise the SelectedSegmentChanged event when you like that the
/// SelectedRoad and/or the SelectedCategory events are raised.
/// </summary>
public interface IApplicationState
{
    /// <summary>
    /// Setting this does not raise CategoriesChanged; the code that loads categories raises it, as
    /// the class summary describes.
    /// </summary>
    ReadOnlyCollection<SLDCategoryDto> Categories { get; set; }
    event EventHandler CategoriesChanged;

    SLDCategoryDto SelectedCategory { get; set; }
    event EventHandler SelectedCategoryChanged;

    ReadOnlyCollection<SLDRoadDto> Roads { get; set; }
    event EventHandler RoadsChanged;

    SLDRoadDto SelectedRoad { get; set; }
    event EventHandler SelectedRoadChanged;

    VideoLogRouteDto SelectedVideoLogRoute { get; set; }
    event EventHandler SelectedVideoLogRouteChanged;

    /// <summary>
    /// Segments depend on both the selected road and the selected scale, so either change can call
    /// for a reload.
    /// </summary>
    ReadOnlyCollection<SLDSegmentDto> Segments { get; set; }
    event EventHandler SegmentsChanged;

    SLDSegmentDto SelectedSegment { get; set; }
    event EventHandler SelectedSegmentChanged;

    /// <summary>
    /// Changing the scale alters which segments exist, so handlers usually reload Segments after
    /// SelectedScaleChanged.
    /// </summary>
    SheetScale SelectedScale { get; set; }
    event EventHandler SelectedScaleChanged;

    SheetLegendType SelectedLegendType { get; set; }
    event EventHandler SelectedLegendTypeChanged;

    BasemapDto SelectedBasemap { get; set; }
    event EventHandler SelectedBasemapChanged;

    /// <summary>
    /// SheetLoaded and MapLoaded have no backing property; these methods are the only way to raise
    /// them.
    /// </summary>
    void RaiseSheetLoaded();
    event EventHandler SheetLoaded;

    void RaiseMapLoaded();
    event EventHandler MapLoaded;

    IEnumerable<FeatureOptionDto> Features { get; set; }

    bool FeatureSelectorVisible { get; set; }

    event EventHandler FeaturesChanged;

    event EventHandler FeatureSelectorVisibilityChanged;

    IEnumerable<AttributeOptionDto> Attributes { get; set; }

    bool AttributeSelectorVisible { get; set; }

    event EventHandler AttributesChanged;

    event EventHandler AttributeSelectorVisibilityChanged;

    /// <summary>
    /// Raised through RaiseSelectedAttributesChanged when the selection inside Attributes changes,
    /// not when the collection is replaced.
    /// </summary>
    event EventHandler SelectedAttributesChanged;

    void RaiseSelectedAttributesChanged();

    FeatureDetailDto SelectedFeatureDetail { get; set; }

    event EventHandler SelectedFeatureDetailChanged;

    FeatureImageBaseDto SelectedFeatureImage { get; set; }

    event EventHandler SelectedFeatureImageChanged;

    bool MilepostValuesVisible { get; set; }

    event EventHandler MilepostValuesVisibilityChanged;

    /// <summary>
    /// Raised through RaiseNavigateToNewSegment so that any component can ask for navigation
    /// without holding the segment state itself.
    /// </summary>
    event EventHandler<NavigateToNewSegmentEventArgs> NavigateToNewSegment;

    void RaiseNavigateToNewSegment(object sender, NavigateToNewSegmentEventArgs eventArgs);

    /// <summary>
    /// Get-only: components change the filter's contents in place rather than replacing the
    /// instance.
    /// </summary>
    RouteFilterDto Filter { get; }

    UserDto User { get; set; }

    event EventHandler UserChanged;

}
