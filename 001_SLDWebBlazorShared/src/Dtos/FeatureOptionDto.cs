/*
 * Per-feature display option bound to the UI. Each property setter stores the new value and raises
 * PropertyChanged only when the value differs from the old one. As a result, bindings refresh once
 * per real change, and repeated assignments of the same value stay silent.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Diagnostics;

namespace SLDWebBlazor.Shared.Dtos
{
    [DebuggerDisplay("FeatureId={FeatureId},IsVisible={IsVisible}")]
    public class FeatureOptionDto : DTOBase
    {
        private string? _featureId;
        private string? _displayName;
        private bool _isVisible;
        private bool _hasImagery;
        private bool _plotMapGps;

        public string? FeatureId
        {
            get => _featureId;
            set
            {
                // String == compares by value, so assigning an equal but separate string raises no
                // event. Assigning null over null also returns early.
                if (_featureId == value)
                    return;
                
                _featureId = value;
                OnPropertyChanged();
            }
        }

        public string? DisplayName
        {
            get => _displayName;
            set
            {
                if (_displayName == value)
                    return;
                
                _displayName = value;
                OnPropertyChanged();
            }
        }

        public bool IsVisible
        {
            get => _isVisible;
            set
            {
                if (_isVisible == value)
                    return;
                
                _isVisible = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// NotMapped excludes this flag from column mapping, so a loaded row leaves it at false
        /// until code sets it. The same holds for PlotMapGps below.
        /// </summary>
        [NotMapped] 
        public bool HasImagery
        {
            get => _hasImagery;
            set
            {
                if (_hasImagery == value)
                    return;
                
                _hasImagery = value;
                OnPropertyChanged();
            }
        }

        [NotMapped] 
        public bool PlotMapGps
        {
            get => _plotMapGps;
            set
            {
                if (_plotMapGps == value)
                    return;
                
                _plotMapGps = value;
                OnPropertyChanged();
            }
        }
    }
}
