/*
 * Runs a three-step picker for a sheet: category, then road, then segment, all held in the shared
 * application state. Handlers attached to that state's change events load the next list from the
 * repository when a choice changes, using quick-search calls while filtering is on, and clear the
 * choices below it. Sri and MPStart hold a pending target from the route or from a navigation
 * request. Each is used and then set to null once the road list or segment list it selects from
 * arrives. OnInitialized attaches the handlers and Dispose removes them.
 */
using System.Net;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.WebUtilities;
using SLDWebBlazor.Client.Services;
using SLDWebBlazor.Client.Utils;
using SLDWebBlazor.Shared.Dtos;
using SLDWebBlazor.Shared.Utils;

namespace SLDWebBlazor.Client.Shared.SheetSelector;

public partial class SheetSelector : IDisposable
{
    #region External Parameters

    /// <summary>
    /// Also set by OnNavigateToNewSegment; OnSelectedCategoryChanged matches it against the loaded
    /// roads ignoring case and then clears it.
    /// </summary>
    [Parameter] public string? Sri { get; set; }
    /// <summary>
    /// Pending segment start; OnSelectedRoadChanged needs an exact match with a loaded segment's
    /// start, which is why OnInitializedAsync replaces it with the nearest segment's start.
    /// </summary>
    [Parameter] public decimal? MPStart { get; set; }
    /// <summary>
    /// Number appended to "Scale" to name a SheetScale member; reset to Scale4's value when that
    /// fails.
    /// </summary>
    [Parameter] public int Scale { get; set; }

    #endregion

    #region Injections

    [Inject] private NavigationManager? NavMgr { get; set; }
    [Inject] private IUserConfig? UserConfig { get; set; }
    [Inject] private IJsMethods? Js { get; set; }
    [Inject] private IApplicationState? AppState { get; set; }
    [Inject] private IRepository? Repo { get; set; }

    #endregion

    private MarkupString GetRoadButtonText(SLDRoadDto road)
    {
        // Both values are HTML-encoded because a MarkupString is rendered as raw HTML; only the
        // inserted break stays markup.
        return new(WebUtility.HtmlEncode(road.Sri) + "<br/>" + WebUtility.HtmlEncode(road.SldName));
    }

    /// <summary>
    /// These flags tell the markup which step is active: for category and road, a step is being
    /// chosen once its list is loaded and before anything in it is selected.
    /// </summary>
    private bool SelectingCategory => AppState is {Categories: not null, SelectedCategory: null};

    private bool CategorySelected => AppState?.SelectedCategory != null;

    private bool SelectingRoad => AppState is {Roads: not null, SelectedRoad: null};

    private bool RoadSelected => AppState?.SelectedRoad != null;

    private bool SelectingSegment => AppState?.Segments is not null;

    private int? SelectedCategoryId
    {
        get => AppState?.SelectedCategory?.CategoryId;
        // Looks the id up in the loaded categories; no match, a null id or no list clears the
        // selection, and SingleOrDefault throws if two categories share the id.
        set => AppState!.SelectedCategory = AppState.Categories?.SingleOrDefault(v1 => v1.CategoryId == value);
    }

    private string? SelectedSri
    {
        get => AppState?.SelectedRoad?.Sri;
        // Same lookup for roads, with an exact, case-sensitive Sri match.
        set => AppState!.SelectedRoad = AppState.Roads?.SingleOrDefault(v1 => v1.Sri == value);
    }

    private async void OnSelectedScaleChanged(object? sender, EventArgs e)
    {
        // Without a road there is no segment list to reload for the new scale.
        if (AppState!.SelectedRoad == null) return;
        // Taken before the list is replaced, so the nearest-start choice below can compare against
        // it.
        var currentSegment = AppState!.SelectedSegment;
        var response =
            AppState.Filter.IsFiltering
                ? await Repo!.GetQuickSearchSegments(AppState.Filter, AppState!.SelectedRoad.Sri, AppState.SelectedScale)
                : await Repo!.GetSegments(AppState!.SelectedRoad.Sri, AppState!.SelectedScale);
        AppState.Segments = response.GetSuccessfulReturnValueOrDefault()?.ToList().AsReadOnly();
        if (currentSegment != null)
        {
            // Picks the segment whose start is nearest the old start, skipping one with the same
            // start and end: segment equality ignores the scale, so selecting it would not reload
            // the sheet. For an old segment 2.0–4.0 and new starts 0.0, 3.0 and 6.0, the
            // distances are 2.0, 1.0 and 4.0, so 3.0 is chosen. No list, when the request fails,
            // selects none.
            var newSegment = AppState.Segments?
                .OrderBy(v1 => Math.Abs(currentSegment.MpStart - v1.MpStart))
                .FirstOrDefault(v2 => v2.MpStart != currentSegment.MpStart || v2.MpEnd != currentSegment.MpEnd);
            AppState.SelectedSegment = newSegment;
        }

        StateHasChanged();
    }

    private async void OnNavigateToNewSegment(object? sender, NavigateToNewSegmentEventArgs e)
    {
        // First tries the loaded list for a segment equal in all five fields; a hit is selected at
        // once and any pending target dropped.
        var matchingSegment = AppState!.Segments!
            .FirstOrDefault(v1 => v1.CategoryId == e.Segment.CategoryId && v1.Sri == e.Segment.Sri &&
                v1.MpStart ==
                e.Segment.MpStart && v1.MpEnd == e.Segment.MpEnd && v1.Scale == e.Segment.Scale);

        if (matchingSegment != null)
        {
            AppState.SelectedSegment = matchingSegment;
            Sri = null;
            MPStart = null;
            return;
        }

        if (AppState.Filter.IsFiltering)
        {
            // Detached while filtering is switched off so OnIsFilteringChanged does not also clear
            // the category and load categories; the finally reattaches it even if the request
            // throws.
            AppState.Filter.IsFilteringChanged -= OnIsFilteringChanged;
            try
            {
                AppState.Filter.IsFiltering = false;
                // The full list, as OnIsFilteringChanged loads it, since the target's category may
                // lie outside the filter.
                var res = await Repo!.GetCategories();
                AppState.Categories = res.GetSuccessfulReturnValueOrDefault()?.ToList().AsReadOnly();
            }
            finally
            {
                AppState.Filter.IsFilteringChanged += OnIsFilteringChanged;
            }
        }

        // Stores the target as pending and changes only the highest level that differs; the change
        // handlers then walk down, OnSelectedCategoryChanged using Sri and OnSelectedRoadChanged
        // using MPStart.
        var newCategoryId = e.Segment.CategoryId;
        Sri = e.Segment.Sri;
        MPStart = e.Segment.MpStart;

        if (newCategoryId != SelectedCategoryId)
        {
            AppState.SelectedCategory = AppState.Categories!.FirstOrDefault(v1 => v1.CategoryId == newCategoryId);
        }
        else if (Sri != SelectedSri)
        {
            // Matched ignoring case, unlike the exact match in the SelectedSri setter.
            AppState.SelectedRoad = AppState.Roads!.FirstOrDefault(v1 => v1.Sri.Equals(Sri, StringComparison.OrdinalIgnoreCase));
            // The road is chosen directly, so only MPStart stays pending for the segment load.
            Sri = null;
        }
        else if (MPStart != null)
        {
            // Same category and road: the segments are already loaded, so the one with this start
            // is selected here and both pending values are dropped.
            AppState.SelectedSegment = AppState.Segments.FirstOrDefault(v1 => v1.MpStart == MPStart.Value);
            Sri = null;
            MPStart = null;
        }

        StateHasChanged();
    }

    private async void OnSelectedCategoryChanged(object? sender, EventArgs e)
    {
        try
        {
            // The indicator is hidden again in the finally block, including on the early return
            // below.
            Js!.Native.SetStyle("#filterBusyIndicator", "display", "unset");
            AppState!.Segments = null;
            AppState.Roads = null;
            // Returning here skips the StateHasChanged at the end, so this handler does not
            // re-render after clearing roads and segments.
            if (SelectedCategoryId == null) return;
            // Only the quick-search call takes the scale; the plain call passes none.
            var response =
                AppState.Filter.IsFiltering
                    ? await Repo!.GetQuickSearchRoads(AppState.Filter, (int)SelectedCategoryId, AppState.SelectedScale)
                    : await Repo!.GetRoads((int)SelectedCategoryId);

            AppState.Roads = response.GetSuccessfulReturnValueOrDefault()?.ToList().AsReadOnly();
            if (Sri != null)
            {
                AppState.SelectedRoad =
                    AppState.Roads!.FirstOrDefault(v1 => v1.Sri.Equals(Sri, StringComparison.OrdinalIgnoreCase));
                Sri = null;
            }
            else
            {
                // With no pending road, any segment from the previous category is dropped.
                AppState.SelectedSegment = null;
            }
        }
        finally
        {
            Js!.Native.SetStyle("#filterBusyIndicator", "display", "none");
        }

        StateHasChanged();
    }

    private async void OnSelectedRoadChanged(object? sender, EventArgs e)
    {
        // Not awaited, so the video log route is fetched alongside the segment list below.
        SetSelectedVideoLogRoute();
        AppState!.Segments = null;
        // A cleared road ends here with the segment list already emptied.
        if (SelectedSri == null) return;
        var response =
            AppState.Filter.IsFiltering
                ? await Repo!.GetQuickSearchSegments(AppState.Filter, AppState.SelectedRoad!.Sri, AppState.SelectedScale)
                : await Repo!.GetSegments(AppState.SelectedRoad!.Sri, AppState.SelectedScale);
        AppState.Segments = response.GetSuccessfulReturnValueOrDefault()?.ToList().AsReadOnly();
        // Needs an exact start match; if none matches, or the list failed to load, no segment is
        // selected. Without a pending milepost the first segment is taken.
        if (MPStart != null)
        {
            AppState.SelectedSegment = AppState.Segments?.FirstOrDefault(v1 => v1.MpStart == MPStart.GetValueOrDefault());
            MPStart = null;
        }
        else
        {
            AppState.SelectedSegment = AppState.Segments?.FirstOrDefault();
        }
        StateHasChanged();
    }

    private async void SetSelectedVideoLogRoute()
    {
        // A cleared road clears the route too; a failed request stores the call's default.
        if (SelectedSri == null)
        {
            AppState!.SelectedVideoLogRoute = null;
            return;
        }
        var response = await Repo!.GetVideoLogRoute(SelectedSri);
        AppState!.SelectedVideoLogRoute = response.GetSuccessfulReturnValueOrDefault();
    }

    private async void OnFilterChanged(object? sender, EventArgs e)
    {
        try
        {
            Js!.Native.SetStyle("#filterBusyIndicator", "display", "unset");
            // Clears the category through the setter before the categories matching the new filter
            // load.
            SelectedCategoryId = null;
            // Always the quick-search call, whatever the IsFiltering flag holds.
            var response = await Repo!.GetQuickSearchCategories(AppState!.Filter, AppState.SelectedScale);
            AppState.Categories = response.GetSuccessfulReturnValueOrDefault()?.ToList().AsReadOnly();
        }
        finally
        {

            Js!.Native.SetStyle("#filterBusyIndicator", "display", "none");
        }

    }

    private async void OnIsFilteringChanged(object? sender, EventArgs e)
    {
        SelectedCategoryId = null;
        // The full list is loaded unless filtering is on and a filter exists. For example,
        // switching filtering on with an empty filter still loads every category.
        var response = AppState!.Filter is {IsFiltering: true, HasFilter: true}
            ? await Repo!.GetQuickSearchCategories(AppState.Filter, AppState.SelectedScale)
            : await Repo!.GetCategories();

        AppState.Categories = response.GetSuccessfulReturnValueOrDefault()?.ToList().AsReadOnly();
    }

    private void OnCategoriesChanged(object? sender, EventArgs e)
    {
        // A new list may not contain the old category, so the choice is cleared.
        AppState!.SelectedCategory = null;
        StateHasChanged();
    }

    private void OnRoadsChanged(object? sender, EventArgs e)
    {
        // The segment is cleared before the road, since both belong to the previous list.
        AppState!.SelectedSegment = null;
        AppState.SelectedRoad = null;
        StateHasChanged();
    }

    protected override async Task OnInitializedAsync()
    {
        // Runs after OnInitialized, so the change handlers are already attached when these
        // categories arrive.
        var response = await Repo!.GetCategories();
        AppState!.Categories = response.GetSuccessfulReturnValueOrDefault()?.ToList().AsReadOnly();

        // A route Sri asks for a particular sheet; without one the picker starts at the category
        // step.
        if (!string.IsNullOrWhiteSpace(Sri))
        {
            // The scale number is matched by enum member name ("Scale" plus the number). An
            // unknown number or Undefined falls back to Scale4.
            if (!Enum.TryParse($"Scale{Scale}", out SheetScale scale) || scale == SheetScale.Undefined)
            {
                Scale = (int)SheetScale.Scale4;
                scale = SheetScale.Scale4;
            }

            // A missing milepost searches from 0.
            var segmentResponse = await Repo.GetNearestSegment(Sri, scale, MPStart ?? 0.0M);
            var segment = segmentResponse.GetSuccessfulReturnValueOrDefault();
            if (segment is not null)
            {
                // Replaced by the found segment's start so the exact match in
                // OnSelectedRoadChanged succeeds. For a request at 2.3 whose nearest segment
                // starts at 2.0, MPStart becomes 2.0.
                MPStart = segment?.MpStart;

                // Selecting the category starts the load chain, with Sri still pending for the
                // road step.
                AppState.SelectedCategory =
                    AppState.Categories!.FirstOrDefault(v1 => v1.CategoryId == segment?.CategoryId);
                AppState.SelectedScale = scale;
            }
            else
            {
                // Built before the values are cleared; an absent milepost is reported as 0.
                var message = $"SRI {Sri}, Milepost {MPStart.GetValueOrDefault()} was not found in the SLD database.";
                Sri = null;
                MPStart = null;
                Scale = 0;

                Js!.Native.Alert(message);
                // Settings are only touched after the user configuration has finished loading.
                await UserConfig!.Initialization;
                UserConfig.Settings.Segment = null;
                // A full reload of the base address, after the saved segment has been cleared.
                NavMgr!.NavigateTo("", true);
            }
        }
    }

    protected override void OnInitialized()
    {
        AppState!.CategoriesChanged += OnCategoriesChanged;
        AppState.SelectedCategoryChanged += OnSelectedCategoryChanged;
        AppState.RoadsChanged += OnRoadsChanged;
        AppState.SelectedRoadChanged += OnSelectedRoadChanged;
        AppState.SelectedScaleChanged += OnSelectedScaleChanged;
        AppState.Filter.FilterChanged += OnFilterChanged;
        AppState.Filter.IsFilteringChanged += OnIsFilteringChanged;
        AppState.NavigateToNewSegment += OnNavigateToNewSegment;
    }

    public void Dispose()
    {
        // The injected state can outlive this component, so every handler attached in
        // OnInitialized is removed here.
        AppState!.CategoriesChanged -= OnCategoriesChanged;
        AppState.SelectedCategoryChanged -= OnSelectedCategoryChanged;
        AppState.RoadsChanged -= OnRoadsChanged;
        AppState.SelectedRoadChanged -= OnSelectedRoadChanged;
        AppState.SelectedScaleChanged -= OnSelectedScaleChanged;
        AppState.Filter.FilterChanged -= OnFilterChanged;
        AppState.Filter.IsFilteringChanged -= OnIsFilteringChanged;
        AppState.NavigateToNewSegment -= OnNavigateToNewSegment;
    }
}
