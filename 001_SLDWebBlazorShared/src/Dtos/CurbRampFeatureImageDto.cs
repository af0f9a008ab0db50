/*
 * Describes a curb ramp image with the ramp's id (column "Id"), its cluster and its inspection
 * answers as booleans. Equality and hashing use only CurbRampId.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace SLDWebBlazor.Shared.Dtos
{
    [System.Diagnostics.DebuggerDisplay("Id={Id},ClusterId={ClusterId},Sri={Sri},ImageName={ImageName}")]
    public class CurbRampFeatureImageDto : FeatureImageBaseDto
    {
        [Column("Id")]
        public int CurbRampId { get; set; }
        /// <summary>
        /// A non-nullable int, so a missing cluster reads as 0.
        /// </summary>
        public int ClusterId { get; set; }
        public string LocationDescription { get; set; }
        /// <summary>
        /// Through AutoMapper, a string-valued property with the same name would be passed straight
        /// to SetValue for this bool property, and that call throws.
        /// </summary>
        public bool Existing { get; set; }
        public bool DetectableWarningSurface { get; set; }
        public bool FlushWithGutter { get; set; }
        public bool FlushWithStreet { get; set; }
        public bool LandingNeedeed { get; set; }
        public bool LandingMeetsWidth { get; set; }
        public bool RampMeetsWidth { get; set; }
        public bool RampAlignsWithCrosswalk { get; set; }
        public decimal? MpStart { get; set; }
        public override int GetHashCode()
        {
            // The hash is the id, in step with ==.
            return this.CurbRampId;
        }
        public override bool Equals(object obj)
        {
            var other = obj as CurbRampFeatureImageDto;
            return this == other;
        }
        public static bool operator ==(CurbRampFeatureImageDto x, CurbRampFeatureImageDto y)
        {
            if (Object.ReferenceEquals(x, y))
                return true;

            if (Object.ReferenceEquals(x, null) || Object.ReferenceEquals(y, null))
                return false; // only one is null. Both null case handled by first if.

            // The inspection flags and ClusterId are ignored in comparisons.
            return x.CurbRampId == y.CurbRampId;
        }

        public static bool operator !=(CurbRampFeatureImageDto x, CurbRampFeatureImageDto y)
        {
            return !(x == y);
        }
    }

}
