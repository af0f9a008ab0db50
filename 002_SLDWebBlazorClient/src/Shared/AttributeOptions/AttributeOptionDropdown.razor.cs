using Microsoft.AspNetCore.Components;
using SLDWebBlazor.Client.Services;
using SLDWebBlazor.Client.Utils;
using SLDWebBlazor.Shared.Dtos;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SLDWebBlazor.Client.Shared.AttributeOptions
{
    public partial class AttributeOptionDropdown : IDisposable
    {
        [Inject] private IRepository Repo { get; set; }
        [Inject] private IUserConfig UserConfig { get; set; }
        [Inject] private IJsMethods Js { get; set; }
        [Inject] private IApplicationState AppState { get; set; }
        
        [Parameter] public string SheetLayoutType { get; set; }
        [Parameter] public string CarriageWay { get; set; }
        [Parameter] public List<AttributeOptionDto> Attributes { get; set; }
        [Parameter] public int SlotIndex { get; set; }

        private AttributeOptionDto BlankRowAttribute => AttributeUtils.GetBlankRowAttribute(AppState.Attributes, SheetLayoutType, CarriageWay);

        private int _selectedAttributeId;
        private int SelectedAttributeId
        {
            get => _selectedAttributeId;
            set
            {
                // An unset id of zero marks the first assignment, so the initial sync from
                // OnInitialized does not raise SelectedAttributesChanged.
                var firstTime = _selectedAttributeId == 0;
                // Returning on an unchanged value keeps the change event from looping back through
                // OnSelectedAttributesChanged.
                if (_selectedAttributeId == value) return;
                _selectedAttributeId = value;
                // SelectedAttributeId is the AttributeId in the currently selected dropdown (primary or secondary).  
                // Find it in the Attributes list (which has AttributeOptionDTOs with data from the DB).
                var newAttribute = Attributes.SingleOrDefault(attribute => attribute.AttributeId == value) ?? BlankRowAttribute;
                // UserConfig.Settings.SelectedPortraitAttributes or 
                // UserConfig.Settings.SelectedLandscapeAttributes contains one row per attribute slot, with 
                // the primary slots listed first, then the secondary slots.
                var offset = 0;
                var attributes = SheetLayoutType == "L"
                    ? UserConfig.Settings.SelectedLandscapeAttributes
                    : UserConfig.Settings.SelectedPortraitAttributes;
                // Only carriageway values starting with "S" are shifted; primary slots index the
                // list from zero.
                if (CarriageWay.StartsWith("S"))
                {
                    // The secondary attributes list is offset by the number of primary attributes
                    offset = attributes.Count(attribute => attribute.CarriageWay.StartsWith("P"));
                }

                // Slots beyond the stored rows of this carriageway are ignored rather than
                // appended, so the list length stays fixed and a primary slot never writes over a
                // secondary row.
                if (SlotIndex < attributes.Count(attribute => attribute.CarriageWay.StartsWith(CarriageWay)))
                {
                    attributes[SlotIndex + offset] = newAttribute;
                }

                if (!firstTime) AppState.RaiseSelectedAttributesChanged();
            }
        }

        /// <summary>
        /// Rebuilds this slot's selection from the stored list, filtered to this carriageway. Any
        /// failure, such as a slot index past the filtered count, falls back to the blank row.
        /// </summary>
        private void OnSelectedAttributesChanged(object sender, EventArgs e)
        {
            try
            {
                var attributes = (SheetLayoutType == "L"
                    ? UserConfig.Settings.SelectedLandscapeAttributes
                    : UserConfig.Settings.SelectedPortraitAttributes).Where(attribute => attribute.CarriageWay.StartsWith(CarriageWay))
                    .ToList();
                SelectedAttributeId = attributes[SlotIndex].AttributeId;
            }
            catch (Exception)
            {
                SelectedAttributeId = BlankRowAttribute.AttributeId;
            }
        }

        protected override void OnInitialized()
        {
            // Subscribing before the first sync lets later changes from other slots or the toolbar
            // reach this dropdown; Dispose removes the handler.
            AppState.SelectedAttributesChanged += OnSelectedAttributesChanged;
            OnSelectedAttributesChanged(this, EventArgs.Empty);
        }

        public void Dispose()
        {
            AppState.SelectedAttributesChanged -= OnSelectedAttributesChanged;
        }
    }

}
