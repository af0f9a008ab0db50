/*
 * Island segment between two mileposts, with coordinates at both ends, a location code and
 * description, type, inventory data, and a parent Sri and milepost range. IslandId is the
 * identity: FeatureId mirrors it for IFeatureDto callers, and equality and hashing compare it
 * alone. RowIndex and every other field are ignored for identity.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Diagnostics;

namespace SLDWebBlazor.Shared.Dtos
{
    [DebuggerDisplay("Sri={Sri},MpStart={MpStart},ParentSri={ParentSri},ParentMpStart={ParentMpStart},RowIndex={RowIndex}")]
    public class IslandDto: DTOBase, ILinearFeatureDto, IFeatureDto
    {
        /// <summary>
        /// Getter-only alias without storage; it cannot be set directly and always reads the
        /// current IslandId.
        /// </summary>
        public int FeatureId => IslandId;
        [Column("id")]
        public int IslandId { get; set; }
        public string? Sri { get; set; }
        [Column("mp_start")]
        public decimal? MpStart { get; set; }
        [Column("mp_end")]
        public decimal? MpEnd { get; set; }
        public decimal? LatStart { get; set; }
        public decimal? LatEnd { get; set; }
        public decimal? LonStart { get; set; }
        public decimal? LonEnd { get; set; }
        public int Location { get; set; }
        public string? LocationDesc { get; set; }
        public string? Type { get; set; }
        [Column("Inventory Date")]
        public string? InventoryDate { get; set; }
        [Column("Inventory Crew")]
        public string? InventoryCrew { get; set; }
        [Column("parent_sri")]
        public string? ParentSri { get; set; }
        [Column("parent_mp_start")]
        public decimal? ParentMpStart { get; set; }
        [Column("parent_mp_end")]
        public decimal? ParentMpEnd { get; set; }
        public virtual long RowIndex { get; set; }

        /// <summary>
        /// IslandId 9 hashes to 9, so equal ids give equal hashes, as Equals requires.
        /// </summary>
        public override int GetHashCode()
        {
            return IslandId;
        }

        /// <summary>
        /// Casting with as turns null or any other type into null, which the operator reports as
        /// unequal.
        /// </summary>
        public override bool Equals(object obj)
        {
            return this == obj as IslandDto;
        }

        public static bool operator ==(IslandDto? x, IslandDto? y)
        {
            if (ReferenceEquals(x, y))
                return true;

            if (x is null || y is null)
                return false;

            return x.IslandId == y.IslandId;
        }

        public static bool operator !=(IslandDto? x, IslandDto? y)
        {
            return !(x == y);
        }
    }
}
