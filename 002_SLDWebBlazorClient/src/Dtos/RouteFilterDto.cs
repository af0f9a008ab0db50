/*
 * Keeps a route filter's county, municipality and street name and fires FilterChanged only when
 * one of them really changes. IsFiltering has its own event, so turning it on or off never fires
 * FilterChanged.
 */
using System;

namespace SLDWebBlazor.Client.Dtos
{
    /// <summary>
    /// The route filter's choices; each change raises FilterChanged so the lists reload.
    /// </summary>
    public class RouteFilterDto
    {
        private int? _selectedCountyCode;
        private int? _selectedMunicipalCode;
        private string _streetName;
        private bool _isFiltering;

        public event EventHandler FilterChanged;
        public event EventHandler IsFilteringChanged;

        public int? SelectedCountyCode
        {
            get => _selectedCountyCode;
            set
            {
                // Skipping equal values means setting the same code twice fires once, and null to
                // null counts as equal.
                if (_selectedCountyCode == value)
                    return;
                _selectedCountyCode = value;
                FilterChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public int? SelectedMunicipalCode
        {
            get => _selectedMunicipalCode;
            set
            {
                if (_selectedMunicipalCode == value)
                    return;
                _selectedMunicipalCode = value;
                FilterChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public string StreetName
        {
            get => _streetName;
            set
            {
                // String == compares ordinally and case-sensitively, so changing only the case,
                // such as Main to MAIN, still fires FilterChanged.
                if (_streetName == value)
                    return;
                _streetName = value;
                FilterChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public bool IsFiltering
        {
            get => _isFiltering;
            set
            {
                if (_isFiltering == value)
                    return;
                _isFiltering = value;
                IsFilteringChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// A zero code counts as no selection, just like null, and a blank street name is ignored;
        /// county 0, municipality null and street "  " together give false.
        /// </summary>
        public bool HasFilter => SelectedCountyCode.GetValueOrDefault() != 0
            || SelectedMunicipalCode.GetValueOrDefault() != 0
            || !string.IsNullOrWhiteSpace(StreetName);
    }
}
