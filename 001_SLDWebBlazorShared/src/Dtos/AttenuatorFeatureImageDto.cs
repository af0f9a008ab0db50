/*
 * Describes an image of an attenuator, adding the attenuator id (read from column "Id") and the
 * start milepost to FeatureImageBaseDto. Equality and hashing use only AttenuatorId, so every
 * image row of the same attenuator compares equal.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace SLDWebBlazor.Shared.Dtos
{
    [System.Diagnostics.DebuggerDisplay("Sri={Sri},MpStart={MpStart},ImageName={ImageName}")]
    public class AttenuatorFeatureImageDto : FeatureImageBaseDto
    {
        [Column("Id")]
        public int AttenuatorId { get; set; }
        public decimal? MpStart { get; set; }

        public override int GetHashCode()
        {
            // The hash is the raw id, in step with == below.
            return this.AttenuatorId;
        }
        public override bool Equals(object obj)
        {
            var other = obj as AttenuatorFeatureImageDto;
            return this == other;
        }
        public static bool operator ==(AttenuatorFeatureImageDto x, AttenuatorFeatureImageDto y)
        {
            if (Object.ReferenceEquals(x, y))
                return true;

            if (Object.ReferenceEquals(x, null) || Object.ReferenceEquals(y, null))
                return false; // only one is null. Both null case handled by first if.

            // Only the id is compared; MpStart and the image fields are ignored.
            return x.AttenuatorId == y.AttenuatorId;
        }

        public static bool operator !=(AttenuatorFeatureImageDto x, AttenuatorFeatureImageDto y)
        {
            return !(x == y);
        }
    }
}
