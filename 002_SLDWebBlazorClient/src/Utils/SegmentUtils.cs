using SLDWebBlazor.Shared.Dtos;

namespace SLDWebBlazor.Client.Utils;

public static class SegmentUtils
{
    #region Adjacent segment functions

    /// <summary>
    /// IndexOf uses Equals. If current is not in the list, the index is -1, so next becomes segments[0].
    /// The last element, or a null entry after it, returns false.
    /// </summary>
    public static bool TryGetNextSegment(IList<SLDSegmentDto> segments, SLDSegmentDto current, out SLDSegmentDto? next)
    {
        next = null;
        var currentIndex = segments.IndexOf(current);
        var nextIndex = currentIndex + 1;
        if (nextIndex < segments.Count)
            next = segments[nextIndex];
        return next != null;
    }

    /// <summary>
    /// If current is not found, the index is -2, so there is no prior. The first element returns
    /// false.
    /// </summary>
    public static bool TryGetPriorSegment(IList<SLDSegmentDto> segments, SLDSegmentDto current, out SLDSegmentDto? prior)
    {
        prior = null;
        var currentIndex = segments.IndexOf(current);
        var priorIndex = currentIndex - 1;
        if (priorIndex >= 0)
            prior = segments[priorIndex];
        return prior != null;
    }

    #endregion 
}
