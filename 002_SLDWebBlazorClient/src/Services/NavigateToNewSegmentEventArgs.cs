using SLDWebBlazor.Shared.Dtos;

namespace SLDWebBlazor.Client.Services;

/// <summary>
/// Carries the segment a component asks the sheet selector to navigate to.
/// </summary>
public class NavigateToNewSegmentEventArgs : EventArgs
{
    public SLDSegmentDto Segment { get; }

    public NavigateToNewSegmentEventArgs(SLDSegmentDto segment)
    {
        Segment = segment;
    }
}
