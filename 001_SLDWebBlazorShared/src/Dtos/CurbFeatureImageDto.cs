/*
 * Describes an image of a curb, adding the curb id (column "Id"), both mileposts and the end
 * coordinates to the base image fields. Equality and hashing use only CurbId, so all images of one
 * curb compare equal.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace SLDWebBlazor.Shared.Dtos
{
    [System.Diagnostics.DebuggerDisplay("Sri={Sri},MpStart={MpStart},ImageName={ImageName}")]
    public class CurbFeatureImageDto : FeatureImageBaseDto
    {
        [Column("Id")]
        public int CurbId { get; set; }
        public decimal? MpStart { get; set; }
        public decimal? MpEnd { get; set; }
        public decimal? LatEnd { get; set; }
        public decimal? LonEnd { get; set; }

        public override int GetHashCode()
        {
            // The hash is the raw id, matching the id-only comparison below.
            return this.CurbId;
        }
        public override bool Equals(object obj)
        {
            var other = obj as CurbFeatureImageDto;
            return this == other;
        }
        public static bool operator ==(CurbFeatureImageDto x, CurbFeatureImageDto y)
        {
            if (Object.ReferenceEquals(x, y))
                return true;

            if (Object.ReferenceEquals(x, null) || Object.ReferenceEquals(y, null))
                return false; // only one is null. Both null case handled by first if.

            // The end coordinates and mileposts play no part in equality.
            return x.CurbId == y.CurbId;
        }

        public static bool operator !=(CurbFeatureImageDto x, CurbFeatureImageDto y)
        {
            return !(x == y);
        }
    }
}
