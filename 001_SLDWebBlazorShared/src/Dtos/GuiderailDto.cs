/*
 * Guiderail run between two mileposts, with coordinates at both ends, a location code and
 * description, rail and treatment details, inventory data, and a parent Sri and milepost range.
 * Identity rests on GuiderailId, which FeatureId mirrors for IFeatureDto callers. Equality and
 * hashing use GuiderailId alone, and RowIndex is a virtual number that plays no part in identity.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace SLDWebBlazor.Shared.Dtos
{
    public class GuiderailDto: DTOBase, ILinearFeatureDto, IFeatureDto
    {
        /// <summary>
        /// Read-only alias with no storage of its own, so setting GuiderailId changes it too.
        /// </summary>
        public int FeatureId => GuiderailId;
        public int GuiderailId { get; set; }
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
        [Column("Rub Rail")]
        public string? RubRail { get; set; }
        [Column("Begin Treatment")]
        public string? BeginTreatment { get; set; }
        [Column("End Treatment")]
        public string? EndTreatment { get; set; }
        [Column("Ground Treatment")]
        public string? GroundTreatment { get; set; }
        public string? Condition { get; set; }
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
        /// The id is its own hash, so GuiderailId 42 hashes to 42. Changing the id while the object
        /// sits in a HashSet or serves as a dictionary key leaves it unreachable by lookup.
        /// </summary>
        public override int GetHashCode()
        {
            return GuiderailId;
        }

        /// <summary>
        /// A null argument, or one that is not a GuiderailDto, becomes null through as and then
        /// compares unequal.
        /// </summary>
        public override bool Equals(object obj)
        {
            return this == obj as GuiderailDto;
        }

        public static bool operator ==(GuiderailDto? x, GuiderailDto? y)
        {
            if (ReferenceEquals(x, y))
                return true;

            if (x is null || y is null)
                return false;

            return x.GuiderailId == y.GuiderailId;
        }

        public static bool operator !=(GuiderailDto? x, GuiderailDto? y)
        {
            return !(x == y);
        }
    }
}
