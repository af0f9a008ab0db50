/*
 * Compares roads by category, Sri and name, and hashes by Sri only.
 */
using System.Collections.Generic;
using SLDWebBlazor.Shared.Dtos;

namespace SLDWebBlazor.Shared.Utils
{
    public class SriEqualityComparer : IEqualityComparer<SLDRoadDto>
    {
        public bool Equals(SLDRoadDto x, SLDRoadDto y)
        {
            // A null x or y makes this throw.
            return x.CategoryId == y.CategoryId &&
            x.Sri == y.Sri &&
            x.SldName == y.SldName;
        }

        public int GetHashCode(SLDRoadDto obj)
        {
            // Equal roads always share an Sri, so hashing only Sri stays consistent with Equals; a
            // null Sri throws.
            return obj.Sri.GetHashCode();
        }
    }
}
