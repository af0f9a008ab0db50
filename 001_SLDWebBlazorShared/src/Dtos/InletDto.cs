/*
 * Inlet point record with one milepost and coordinates, location code and description, condition,
 * Clean, type, bicycle-safety flag, inventory data, and a parent Sri and milepost. InletId is the
 * identity: FeatureId mirrors it, and equality and hashing use it alone. RowIndex plays no part in
 * identity.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Diagnostics;

namespace SLDWebBlazor.Shared.Dtos
{
    [DebuggerDisplay("Sri={Sri},MpStart={MpStart},ParentSri={ParentSri},ParentMpStart={ParentMpStart},RowIndex={RowIndex}")]
    public class InletDto : DTOBase, IFeatureDto
    {
        public int FeatureId => InletId;
        [Column("id")]
        public int InletId { get; set; }
        public string? Sri { get; set; }
        [Column("mp_start")]
        public decimal? MpStart { get; set; }
        public decimal? LatStart { get; set; }
        public decimal? LonStart { get; set; }
        /// <summary>
        /// Location is numeric here, unlike the string Location on FenceDto and HeadwallDto.
        /// </summary>
        public int Location { get; set; }
        public string? LocationDesc { get; set; }
        public string? Condition { get; set; }
        public string? Clean { get; set; }
        public string? Type { get; set; }
        [Column("Bicycle Safe")]
        public string? BicycleSafe { get; set; }
        [Column("Inventory Date")]
        public string? InventoryDate { get; set; }
        [Column("Inventory Crew")]
        public string? InventoryCrew { get; set; }
        [Column("parent_sri")]
        public string? ParentSri { get; set; }
        [Column("parent_mp_start")]
        public decimal? ParentMpStart { get; set; }
        public virtual long RowIndex { get; set; }

        /// <summary>
        /// The hash is the id itself, so InletId 15 hashes to 15. Keep the id fixed while the
        /// object is in a hashed collection.
        /// </summary>
        public override int GetHashCode()
        {
            return InletId;
        }

        public override bool Equals(object obj)
        {
            return this == obj as InletDto;
        }

        /// <summary>
        /// ReferenceEquals covers the same instance and the both-null case. A single null side
        /// yields false before either id is read.
        /// </summary>
        public static bool operator ==(InletDto? x, InletDto? y)
        {
            if (ReferenceEquals(x, y))
                return true;

            if (x is null || y is null)
                return false;

            return x.InletId == y.InletId;
        }

        public static bool operator !=(InletDto? x, InletDto? y)
        {
            return !(x == y);
        }
    }
}
