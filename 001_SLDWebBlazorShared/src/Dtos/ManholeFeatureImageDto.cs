/*
 * Manhole image record that adds the manhole id, read from column Id, and a starting milepost to
 * the shared image fields. Equality and hashing use ManholeId alone, so two photos of the same
 * manhole compare equal.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Diagnostics;

namespace SLDWebBlazor.Shared.Dtos
{
    [DebuggerDisplay("Sri={Sri},MpStart={MpStart},ImageName={ImageName}")]
    public class ManholeFeatureImageDto : FeatureImageBaseDto
    {
        [Column("Id")]
        public int ManholeId { get; set; }
        public decimal? MpStart { get; set; }

        public override int GetHashCode()
        {
            return ManholeId;
        }

        /// <summary>
        /// Null or another type becomes null through as, and a non-null this never equals null.
        /// </summary>
        public override bool Equals(object? obj)
        {
            return this == obj as ManholeFeatureImageDto;
        }

        public static bool operator ==(ManholeFeatureImageDto? x, ManholeFeatureImageDto? y)
        {
            if (ReferenceEquals(x, y))
                return true;

            if (x is null || y is null)
                return false;

            return x.ManholeId == y.ManholeId;
        }

        public static bool operator !=(ManholeFeatureImageDto? x, ManholeFeatureImageDto? y)
        {
            return !(x == y);
        }
    }
}
