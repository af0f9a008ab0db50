/*
 * Carries one attenuator feature record, with Column attributes giving the source column name
 * wherever it differs from the property name. Identity rests on AttenuatorId alone: GetHashCode,
 * Equals and both operators compare only that id. Two instances with the same id but a different
 * Sri or milepost therefore count as equal in sets and dictionaries.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace SLDWebBlazor.Shared.Dtos
{
    [System.Diagnostics.DebuggerDisplay("Sri={Sri},MpStart={MpStart},ParentSri={ParentSri},ParentMpStart={ParentMpStart},RowIndex={RowIndex}")]
    public class AttenuatorDto : DTOBase, IFeatureDto
    {
        /// <summary>
        /// Read-only alias of AttenuatorId, so anything that reads the IFeatureDto interface sees
        /// the same id.
        /// </summary>
        public int FeatureId => this.AttenuatorId;

        [Column("id")]
        public int AttenuatorId { get; set; }

        public string Sri { get; set; }

        [Column("mp_start")]
        public decimal? MpStart { get; set; }
        public decimal? LatStart { get; set; }
        public decimal? LonStart { get; set; }

        public int Location { get; set; }
        public string LocationDesc { get; set; }
        public string Type { get; set; }

        [Column("Collision Damage")]
        public string CollisionDamage { get; set; }
        public string Condition { get; set; }

        [Column("Inventory Date")]
        public string InventoryDate { get; set; }

        [Column("Inventory Crew")]
        public string InventoryCrew { get; set; }

        [Column("parent_sri")]
        public string ParentSri { get; set; }

        [Column("parent_mp_start")]
        public decimal? ParentMpStart { get; set; }
        public virtual long RowIndex { get; set; }
        public override int GetHashCode()
        {
            // The hash is the id itself, which matches == comparing only the id; changing
            // AttenuatorId while the object sits in a hash set would leave it under the wrong
            // hash.
            return this.AttenuatorId;
        }

        public override bool Equals(object obj)
        {
            var other = obj as AttenuatorDto;
            // A non-AttenuatorDto argument becomes null through as, and == then returns false
            // because this is never null.
            return this == other;
        }

        public static bool operator ==(AttenuatorDto x, AttenuatorDto y)
        {
            // ReferenceEquals is used so these checks do not call this overloaded operator again.
            if (Object.ReferenceEquals(x, y))
                return true;

            if (Object.ReferenceEquals(x, null) || Object.ReferenceEquals(y, null))
                return false; // only one is null. Both null case handled by first if.

            return x.AttenuatorId == y.AttenuatorId;
        }

        public static bool operator !=(AttenuatorDto x, AttenuatorDto y)
        {
            return !(x == y);
        }
    }
}
