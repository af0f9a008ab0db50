/*
 * Carries one DMS device record with its milepost, coordinates, device details, parent reference
 * and inventory details. Column attributes name the source columns whose names differ from the
 * property names. Its auto-properties never call OnPropertyChanged, so it raises no change events
 * even though it derives from DTOBase. Identity is FeatureId alone: Equals, == and GetHashCode
 * look only at it, so two instances with different device data but the same id count as one record
 * in sets and lookups.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace SLDWebBlazor.Shared.Dtos
{
    public class DmsDto : DTOBase, IFeatureDto
    {
        [Column("Id")]
        public int FeatureId { get; set; }
        [Column("device_id")]
        public virtual int? DeviceId { get; set; }
        [Column("table_name")]
        public virtual string? TableName { get; set; }
        public virtual string? Sri { get; set; }
        [Column("mp_start")]
        public virtual decimal? MpStart { get; set; }
        public virtual string? Location { get; set; }
        [Column("lat_start")]
        public virtual decimal? LatStart { get; set; }
        [Column("long_start")]
        public virtual decimal? LonStart { get; set; }
        [Column("device_type")]
        public virtual string? DeviceType { get; set; }
        [Column("mounting_type")]
        public virtual string? MountingType { get; set; }
        [Column("ground_treatment")]
        public virtual string? GroundTreatment { get; set; }
        [Column("local_connection")]
        public virtual string? LocalConnection { get; set; }
        public virtual string? Condition { get; set; }
        [Column("parent_sri")]
        public virtual string? ParentSri { get; set; }
        [Column("parent_mp_start")]
        public virtual decimal? ParentMpStart { get; set; }
        [Column("Inventory Date")]
        public virtual DateTime? InventoryDate { get; set; }
        [Column("Inventory Crew")]
        public virtual string? InventoryCrew { get; set; }

        /// <summary>
        /// HashCode.Combine output varies between processes, so don't persist these hashes, and
        /// keep FeatureId fixed while an instance sits in a hashed collection.
        /// </summary>
        public override int GetHashCode()
        {
            return HashCode.Combine(FeatureId);
        }

        public override bool Equals(object? obj)
        {
            return this == obj as DmsDto;
        }

        /// <summary>
        /// The same instance or two nulls give true, and a single null gives false. Equals routes
        /// here after an as-cast, so any argument that is not a DmsDto compares false.
        /// </summary>
        public static bool operator ==(DmsDto? x, DmsDto? y)
        {
            if (ReferenceEquals(x, y))
                return true;

            if (x is null || y is null)
                return false;

            return x.FeatureId == y.FeatureId;
        }

        public static bool operator !=(DmsDto? x, DmsDto? y)
        {
            return !(x == y);
        }
    }
}
