/*
 * Manhole point record with one milepost and coordinates, location code, condition, type,
 * inventory data, and a parent Sri and milepost. ManholeId is the identity: FeatureId mirrors it,
 * and equality and hashing use it alone. RowIndex takes no part in identity.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Diagnostics;

namespace SLDWebBlazor.Shared.Dtos
{
    [DebuggerDisplay("Sri={Sri},MpStart={MpStart},ParentSri={ParentSri},ParentMpStart={ParentMpStart},RowIndex={RowIndex}")]
    public class ManholeDto : DTOBase, IFeatureDto
    {
        public int FeatureId => ManholeId;
        [Column("id")]
        public int ManholeId { get; set; }
        public string? Sri { get; set; }
        [Column("mp_start")]
        public decimal? MpStart { get; set; }
        public decimal? LatStart { get; set; }
        public decimal? LonStart { get; set; }
        public int Location { get; set; }
        public string? Condition { get; set; }
        public string? Type { get; set; }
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
        /// ManholeId 3 hashes to 3. Changing the id of an object held in a HashSet or used as a key
        /// leaves it unreachable by lookup.
        /// </summary>
        public override int GetHashCode()
        {
            return ManholeId;
        }

        public override bool Equals(object obj)
        {
            return this == obj as ManholeDto;
        }

        /// <summary>
        /// The same instance or two nulls are equal, and a single null is unequal without reading
        /// ManholeId.
        /// </summary>
        public static bool operator ==(ManholeDto? x, ManholeDto? y)
        {
            if (ReferenceEquals(x, y))
                return true;

            if (x is null || y is null)
                return false;

            return x.ManholeId == y.ManholeId;
        }

        public static bool operator !=(ManholeDto? x, ManholeDto? y)
        {
            return !(x == y);
        }
    }
}
