/*
 * Holds a linear curb feature, with start and end milepost and coordinates as ILinearFeatureDto
 * requires. Identity rests on CurbId alone, through the hash and both operators. Only the two
 * inventory properties carry Column attributes, for column names that contain spaces.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace SLDWebBlazor.Shared.Dtos
{
    public class CurbDto : DTOBase, ILinearFeatureDto
    {
        /// <summary>
        /// Read-only alias of CurbId, exposed through the feature interface.
        /// </summary>
        public int FeatureId => this.CurbId;
        public int CurbId { get; set; }
        public string Sri { get; set; }
        public decimal? MpStart { get; set; }
        public decimal? MpEnd { get; set; }
        public decimal? LatStart { get; set; }
        public decimal? LatEnd { get; set; }
        public decimal? LonStart { get; set; }
        public decimal? LonEnd { get; set; }
        public int Location { get; set; }
        public string LocationDesc { get; set; }

        public string Type { get; set; }
        public string Condition { get; set; }

        [Column("Inventory Date")]
        public string InventoryDate { get; set; }

        [Column("Inventory Crew")]
        public string InventoryCrew { get; set; }
        public string ParentSri { get; set; }
        public decimal? ParentMpStart { get; set; }
        public decimal? ParentMpEnd { get; set; }
        /// <summary>
        /// Virtual, so a derived type can supply its own row position.
        /// </summary>
        public virtual long RowIndex { get; set; }
        public override int GetHashCode()
        {
            // The hash is the id, consistent with == comparing only CurbId.
            return this.CurbId;
        }

        public override bool Equals(object obj)
        {
            var other = obj as CurbDto;
            return this == other;
        }

        public static bool operator ==(CurbDto x, CurbDto y)
        {
            if (Object.ReferenceEquals(x, y))
                return true;

            if (Object.ReferenceEquals(x, null) || Object.ReferenceEquals(y, null))
                return false; // only one is null. Both null case handled by first if.

            // Two curbs with the same id but different mileposts are treated as equal.
            return x.CurbId == y.CurbId;
        }

        public static bool operator !=(CurbDto x, CurbDto y)
        {
            return !(x == y);
        }
    }
}
