using System.Runtime.CompilerServices;
using SLDWebBlazor.Shared.Dtos;

namespace SLDWebBlazor.Client.Utils;

public static class SegmentUtils
{
    #region Adjacent segment functions

    /// <summary>
    /// IndexOf uses Equals. If current is not in the list, the index is -1, so next becomes lst[0].
    /// The last element, or a null entry after it, returns false.
    /// </summary>
    public static bool TryGetNextSegment(IList<SLDSegmentDto> lst, SLDSegmentDto current, out SLDSegmentDto? next)
    {
        next = null;
        var current_index = lst.IndexOf(current);
        var next_index = current_index + 1;
        if (next_index < lst.Count)
            next = lst[next_index];
        return next != null;
    }

    /// <summary>
    /// If current is not found, the index is -2, so there is no prior. The first element returns
    /// false.
    /// </summary>
    public static bool TryGetPriorSegment(IList<SLDSegmentDto> lst, SLDSegmentDto current, out SLDSegmentDto? prior)
    {
        prior = null;
        var current_index = lst.IndexOf(current);
        var next_index = current_index - 1;
        if (next_index >= 0)
            prior = lst[next_index];
        return prior != null;
    }

    #endregion 
}
