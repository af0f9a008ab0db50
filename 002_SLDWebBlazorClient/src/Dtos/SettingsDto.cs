/*
 * Holds the map-sheet settings as properties that call the base class's OnPropertyChanged whenever
 * a value is replaced by an unequal one; SchemaVersion alone is a plain property and never
 * notifies. The three collections notify only when a whole new collection is assigned, not when
 * items are added to or removed from the current one.
 */
using System.Collections.ObjectModel;
using SLDWebBlazor.Shared.Dtos;
using SLDWebBlazor.Shared.Utils;

namespace SLDWebBlazor.Client.Dtos
{
    /// <summary>
    /// The user's settings, saved to local storage on every change; settings saved under another
    /// schema version are discarded when loaded.
    /// </summary>
    public class SettingsDto : DTOBase
    {
        /// <summary>
        /// New instances take this value through SchemaVersion's initializer, so changing it makes
        /// every copy stored before the change a different version.
        /// </summary>
        public const int CurrentSchemaVersion = 1;

        /// <summary>
        /// If a stored copy has no SchemaVersion at all, a deserializer that leaves absent
        /// properties untouched keeps this initializer, so that copy reads as the current version.
        /// </summary>
        public int SchemaVersion { get; set; } = CurrentSchemaVersion;

        /// <summary>
        /// Starting empty rather than null lets callers add items at once; assigning null later is
        /// still allowed and notifies.
        /// </summary>
        private ObservableCollection<string> _hiddenFeatures = new();
        private ObservableCollection<AttributeOptionDto> _selectedLandscapeAttributes = new();
        private ObservableCollection<AttributeOptionDto> _selectedPortraitAttributes = new();
        private SLDSegmentDto _segment;
        /// <summary>
        /// LegendType and MapPosition start at their enum's value 0, and the strings start as null.
        /// </summary>
        private SheetLegendType _legendType;
        private BasemapDto _basemap;
        private string _sldRoadsColor;
        private string _sldRoadsStyle;
        private double _sldRoadsOpacity;
        private int _sldRoadsSize;
        private decimal? _sheetMagnification;
        private MapVerticalPosition _mapPosition;

        public ObservableCollection<string> HiddenFeatures
        {
            get => _hiddenFeatures;
            set
            {
                // ObservableCollection compares by reference here, so a different collection
                // holding the same items still notifies.
                if (_hiddenFeatures == value)
                    return;
                _hiddenFeatures = value;
                OnPropertyChanged(nameof(HiddenFeatures));
            }
        }

        public ObservableCollection<AttributeOptionDto> SelectedLandscapeAttributes
        {
            get => _selectedLandscapeAttributes;
            set
            {
                if (_selectedLandscapeAttributes == value)
                    return;
                _selectedLandscapeAttributes = value;
                OnPropertyChanged(nameof(SelectedLandscapeAttributes));
            }
        }

        public ObservableCollection<AttributeOptionDto> SelectedPortraitAttributes
        {
            get => _selectedPortraitAttributes;
            set
            {
                if (_selectedPortraitAttributes == value)
                    return;
                _selectedPortraitAttributes = value;
                OnPropertyChanged(nameof(SelectedPortraitAttributes));
            }
        }

        public SLDSegmentDto Segment
        {
            get => _segment;
            set
            {
                // For these DTO types == is reference equality unless the type overloads it, so a
                // fresh copy with equal data still notifies.
                if (_segment == value)
                    return;
                _segment = value;
                OnPropertyChanged(nameof(Segment));
            }
        }

        public SheetLegendType LegendType
        {
            get => _legendType;
            set
            {
                if (_legendType == value)
                    return;
                _legendType = value;
                OnPropertyChanged(nameof(LegendType));
            }
        }

        public BasemapDto Basemap
        {
            get => _basemap;
            set
            {
                if (_basemap == value)
                    return;
                _basemap = value;
                OnPropertyChanged(nameof(Basemap));
            }
        }

        public string SldRoadsColor
        {
            get => _sldRoadsColor;
            set
            {
                if (_sldRoadsColor == value)
                    return;
                _sldRoadsColor = value;
                OnPropertyChanged(nameof(SldRoadsColor));
            }
        }

        public string SldRoadsStyle
        {
            get => _sldRoadsStyle;
            set
            {
                if (_sldRoadsStyle == value)
                    return;
                _sldRoadsStyle = value;
                OnPropertyChanged(nameof(SldRoadsStyle));
            }
        }

        public double SldRoadsOpacity
        {
            get => _sldRoadsOpacity;
            set
            {
                // The double comparison is exact, so 0.5 to 0.5 is skipped; NaN never equals
                // itself, so assigning NaN notifies every time.
                if (_sldRoadsOpacity == value)
                    return;
                _sldRoadsOpacity = value;
                OnPropertyChanged(nameof(SldRoadsOpacity));
            }
        }

        public int SldRoadsSize
        {
            get => _sldRoadsSize;
            set
            {
                if (_sldRoadsSize == value)
                    return;
                _sldRoadsSize = value;
                OnPropertyChanged(nameof(SldRoadsSize));
            }
        }

        public decimal? SheetMagnification
        {
            get => _sheetMagnification;
            set
            {
                // Decimal equality ignores trailing zeros, so 1.0 to 1.00 is skipped, while null
                // to 1 or 1 to null notifies.
                if (_sheetMagnification == value)
                    return;
                _sheetMagnification = value;
                OnPropertyChanged(nameof(SheetMagnification));
            }
        }

        public MapVerticalPosition MapPosition
        {
            get => _mapPosition;
            set
            {
                if (_mapPosition == value)
                    return;
                _mapPosition = value;
                OnPropertyChanged(nameof(MapPosition));
            }
        }
    }
}
