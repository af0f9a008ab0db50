/*
 * Inlet image record that adds the inlet id, read from column Id, and a starting milepost to the
 * shared image fields. Equality and hashing use InletId alone, so several photos of the same inlet
 * compare equal and collapse to one in a set or in Distinct.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Diagnostics;

namespace SLDWebBlazor.Shared.Dtos
{
    [DebuggerDisplay("Sri={Sri},MpStart={MpStart},ImageName={ImageName}")]
    public class InletFeatureImageDto: FeatureImageBaseDto
    {
        [Column("Id")]
        public int InletId { get; set; }
        public decimal? MpStart { get; set; }

        public override int GetHashCode()
        {
            return InletId;
        }

        public override bool Equals(object obj)
        {
            return this == obj as InletFeatureImageDto;
        }

        public static bool operator ==(InletFeatureImageDto? x, InletFeatureImageDto? y)
        {
            if (ReferenceEquals(x, y))
                return true;

            if (x is null || y is null)
                return false;

            return x.InletId == y.InletId;
        }

        public static bool operator !=(InletFeatureImageDto? x, InletFeatureImageDto? y)
        {
            return !(x == y);
        }
    }
}
