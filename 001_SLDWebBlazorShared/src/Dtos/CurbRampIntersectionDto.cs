/*
 * Holds a curb ramp intersection record grouped by ClusterId, with street details and a compliance
 * rate kept as text. Identity rests on CurbRampIntersectionId alone. FeatureId reads that same id
 * for the feature interface.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace SLDWebBlazor.Shared.Dtos
{
    public class CurbRampIntersectionDto : DTOBase, IFeatureDto
    {
        /// <summary>
        /// Read-only alias of CurbRampIntersectionId, which is read from column "Id".
        /// </summary>
        public int FeatureId => this.CurbRampIntersectionId;

        [Column("Id")]
        public int CurbRampIntersectionId { get; set; }
        public int ClusterId { get; set; }
        public string Sri { get; set; }
        public decimal? MpStart { get; set; }
        public decimal? LatStart { get; set; }
        public decimal? LonStart { get; set; }
        public string StreetType { get; set; }

        public string StreetName { get; set; }
        /// <summary>
        /// Stored as a string, so any numeric use needs a parse.
        /// </summary>
        public string ComplianceRate { get; set; }
        public string ParentSri { get; set; }

        public decimal? ParentMpStart { get; set; }
        /// <summary>
        /// Unlike the attenuator and curb DTOs, this property is not virtual.
        /// </summary>
        public long RowIndex { get; set; }
        public override int GetHashCode()
        {
            // The hash is the id itself, consistent with the id-only ==.
            return this.CurbRampIntersectionId;
        }
        public override bool Equals(object obj)
        {
            var other = obj as CurbRampIntersectionDto;
            return this == other;
        }
        public static bool operator ==(CurbRampIntersectionDto x, CurbRampIntersectionDto y)
        {
            if (Object.ReferenceEquals(x, y))
                return true;

            if (Object.ReferenceEquals(x, null) || Object.ReferenceEquals(y, null))
                return false; // only one is null. Both null case handled by first if.

            // ClusterId, the street fields and the parent fields do not affect equality.
            return x.CurbRampIntersectionId == y.CurbRampIntersectionId;
        }

        public static bool operator !=(CurbRampIntersectionDto x, CurbRampIntersectionDto y)
        {
            return !(x == y);
        }
    }
}
