/*
 * Island image record that adds the island id, read from column Id, a milepost range and end
 * coordinates to the shared image fields. Equality and hashing use IslandId alone, so images of
 * one island compare equal.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Diagnostics;

namespace SLDWebBlazor.Shared.Dtos
{
    [DebuggerDisplay("Sri={Sri},MpStart={MpStart},ImageName={ImageName}")]
    public class IslandFeatureImageDto : FeatureImageBaseDto
    {
        [Column("Id")]
        public int IslandId { get; set; }
        public decimal? MpStart { get; set; }
        public decimal? MpEnd { get; set; }
        public decimal? LatEnd { get; set; }
        public decimal? LonEnd { get; set; }

        public override int GetHashCode()
        {
            return IslandId;
        }

        public override bool Equals(object obj)
        {
            return this == obj as IslandFeatureImageDto;
        }

        /// <summary>
        /// Operators bind by static type, so comparing through FeatureImageBaseDto or object
        /// variables checks references. Equals still applies the id rule.
        /// </summary>
        public static bool operator ==(IslandFeatureImageDto? x, IslandFeatureImageDto? y)
        {
            if (ReferenceEquals(x, y))
                return true;

            if (x is null || y is null)
                return false;

            return x.IslandId == y.IslandId;
        }

        public static bool operator !=(IslandFeatureImageDto? x, IslandFeatureImageDto? y)
        {
            return !(x == y);
        }
    }
}
