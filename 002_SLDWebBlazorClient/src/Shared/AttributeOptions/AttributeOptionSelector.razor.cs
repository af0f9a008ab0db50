/*
 * Loads the attribute options into application state and keeps the user's saved landscape ("L")
 * and portrait ("P") attribute selections consistent with them. It also has helpers that fill
 * every slot with blank-row attributes or with the first available real attributes. Those lists
 * hold primary rows followed by secondary rows. Each helper rebuilds a list, raises
 * SelectedAttributesChanged so the dropdowns reread their slots, and then re-renders. Segment and
 * visibility events from the application state trigger re-renders; their handlers are attached in
 * OnInitialized and detached in Dispose.
 */
using Microsoft.AspNetCore.Components;
using SLDWebBlazor.Client.Services;
using SLDWebBlazor.Client.Utils;
using SLDWebBlazor.Shared.Dtos;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace SLDWebBlazor.Client.Shared.AttributeOptions
{
    public partial class AttributeOptionSelector : IDisposable
    {
        [Inject] private IRepository Repo { get; set; }
        [Inject] private IUserConfig UserConfig { get; set; }
        [Inject] private IJsMethods Js { get; set; }
        [Inject] private IApplicationState AppState { get; set; }
        
        /// <summary>
        /// Resets one layout to blank rows only: 15 primary plus 5 secondary for "L", 20 primary
        /// plus 14 secondary for "P". Any other value throws before the list is touched.
        /// </summary>
        private void Clear(string sheetLayoutType)
        {
            switch (sheetLayoutType)
            {
                case "L":
                    var primaryBlank = AttributeUtils.GetBlankRowAttribute(AppState.Attributes, SheetLayoutType.Landscape,
                        CarriageWay.Primary);
                    var secondaryBlank = AttributeUtils.GetBlankRowAttribute(AppState.Attributes,
                        SheetLayoutType.Landscape, CarriageWay.Secondary);
                    var landscapeAttributes = Enumerable.Repeat(primaryBlank, 15)
                        .Concat(Enumerable.Repeat(secondaryBlank, 5));
                    UserConfig.Settings.SelectedLandscapeAttributes.Clear();
                    foreach (var attribute in landscapeAttributes) UserConfig.Settings.SelectedLandscapeAttributes.Add(attribute);
                    break;
                case "P":
                    primaryBlank = AttributeUtils.GetBlankRowAttribute(AppState.Attributes, SheetLayoutType.Portrait,
                        CarriageWay.Primary);
                    secondaryBlank = AttributeUtils.GetBlankRowAttribute(AppState.Attributes,
                        SheetLayoutType.Portrait, CarriageWay.Secondary);
                    var portraitAttributes = Enumerable.Repeat(primaryBlank, 20)
                        .Concat(Enumerable.Repeat(secondaryBlank, 14));
                    UserConfig.Settings.SelectedPortraitAttributes.Clear();
                    foreach (var attribute in portraitAttributes) UserConfig.Settings.SelectedPortraitAttributes.Add(attribute);
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(sheetLayoutType));
            }

            // Raised only after the list has been fully rebuilt, so every subscriber reads the new
            // rows for its slot.
            AppState.RaiseSelectedAttributesChanged();
            StateHasChanged();
        }

        /// <summary>
        /// Fills one layout with real attributes: entries named "BLANK ROW" are dropped, then the
        /// first 15 primary and 5 secondary ("L") or 20 and 14 ("P") are taken in the order
        /// AttributeUtils.Get returns them. With fewer candidates than slots the list ends up
        /// shorter. Union also drops any item that appears in both parts.
        /// </summary>
        private void SetDefaultValues(string sheetLayoutType)
        {
            switch (sheetLayoutType)
            {
                case "L":
                    var landscapeAttributes = AttributeUtils.Get(AppState.Attributes, SheetLayoutType.Landscape)
                        .Where(attribute => attribute.AttributeName != "BLANK ROW");
                    UserConfig.Settings.SelectedLandscapeAttributes.Clear();
                    foreach (var attribute in AttributeUtils.Get(landscapeAttributes, CarriageWay.Primary).Take(15).Union(
                                 AttributeUtils.Get(landscapeAttributes, CarriageWay.Secondary).Take(5)))
                        UserConfig.Settings.SelectedLandscapeAttributes.Add(attribute);
                    break;
                case "P":
                    var portraitAttributes = AttributeUtils.Get(AppState.Attributes, SheetLayoutType.Portrait)
                        .Where(attribute => attribute.AttributeName != "BLANK ROW");
                    UserConfig.Settings.SelectedPortraitAttributes.Clear();
                    foreach (var attribute in AttributeUtils.Get(portraitAttributes, CarriageWay.Primary).Take(20).Union(
                                 AttributeUtils.Get(portraitAttributes, CarriageWay.Secondary).Take(14)))
                        UserConfig.Settings.SelectedPortraitAttributes.Add(attribute);
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(sheetLayoutType));
            }

            AppState.RaiseSelectedAttributesChanged();
            StateHasChanged();
        }

        protected override async Task OnInitializedAsync()
        {
            // The result is stored even when the request fails, in which case AppState.Attributes
            // becomes the default value and the check below stops here.
            var result = await Repo.GetAttributeOptions();
            AppState.Attributes = result.GetSuccessfulReturnValueOrDefault();
            // Without attributes (the request failed) the saved selections are neither reset nor
            // pruned, and the selector renders nothing.
            if (AppState.Attributes == null) return;
            // Waits for the user settings to finish loading, so the checks below test the saved
            // lists and not their state before loading.
            await UserConfig.Initialization;
            // A saved list is replaced with defaults when its length differs from the total
            // primary plus secondary slot count, or when any entry belongs to the other layout.
            if (UserConfig.Settings.SelectedLandscapeAttributes.Count !=
                AttributeUtils.GetSlotCount("L", "P") +
                AttributeUtils.GetSlotCount("L", "S") 
                || UserConfig.Settings.SelectedLandscapeAttributes.Any(attribute => attribute.SheetLayoutType != "L"))
                SetDefaultValues("L");
            if (UserConfig.Settings.SelectedPortraitAttributes.Count !=
                AttributeUtils.GetSlotCount("P", "P") +
                AttributeUtils.GetSlotCount("P", "S") 
                || UserConfig.Settings.SelectedPortraitAttributes.Any(attribute => attribute.SheetLayoutType != "P"))
                SetDefaultValues("P");
            // Selected entries not found among the loaded attributes of the same layout are
            // removed. They are collected into a list first so the settings list is not modified
            // while it is being enumerated. This runs after the default reset and raises no change
            // event, so a pruned list can be left shorter than the slot count.
            var lAttributes = AppState.Attributes.Where(attribute => attribute.SheetLayoutType == "L").ToList();
            lAttributes = UserConfig.Settings.SelectedLandscapeAttributes.Where(attribute => !lAttributes.Contains(attribute)).ToList();
            // Remove takes out one matching entry per call, so an entry that fills several slots
            // is removed once for each time it appears in the list built above.
            foreach (var lAttribute in lAttributes) UserConfig.Settings.SelectedLandscapeAttributes.Remove(lAttribute);
            var pAttributes = AppState.Attributes.Where(attribute => attribute.SheetLayoutType == "P").ToList();
            pAttributes = UserConfig.Settings.SelectedPortraitAttributes.Where(attribute => !pAttributes.Contains(attribute)).ToList();
            foreach (var pAttribute in pAttributes) UserConfig.Settings.SelectedPortraitAttributes.Remove(pAttribute);
        }

        private void OnSelectedSegmentChanged(object sender, EventArgs e)
        {
            // No re-render when the selection has been cleared to null.
            if (AppState.SelectedSegment == null) return;
            StateHasChanged();
        }

        private void OnAttributeSelectorVisibilityChanged(object sender, EventArgs e)
        {
            StateHasChanged();
        }

        /// <summary>
        /// Runs before OnInitializedAsync, so segment and visibility changes are handled even while
        /// the attribute request is still pending.
        /// </summary>
        protected override void OnInitialized()
        {
            AppState.SelectedSegmentChanged += OnSelectedSegmentChanged;
            AppState.AttributeSelectorVisibilityChanged += OnAttributeSelectorVisibilityChanged;
        }

        /// <summary>
        /// Detaches both handlers so the application state no longer calls StateHasChanged on this
        /// component after it is disposed.
        /// </summary>
        public void Dispose()
        {
            AppState.SelectedSegmentChanged -= OnSelectedSegmentChanged;
            AppState.AttributeSelectorVisibilityChanged -= OnAttributeSelectorVisibilityChanged;
        }
    }
}
