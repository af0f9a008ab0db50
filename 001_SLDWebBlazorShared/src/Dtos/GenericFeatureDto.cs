/*
 * Flat record for a feature of any kind. FeatureType names the kind, and the class carries the
 * union of point, linear and device fields, most of them nullable. Every property is virtual. It
 * does not derive from DTOBase, so it raises no change events, and it keeps default reference
 * equality.
 */
namespace SLDWebBlazor.Shared.Dtos
{
    public class GenericFeatureDto : IFeatureDto
    {
        public virtual int FeatureId { get; set; }
        public virtual string? FeatureType { get; set; }
        public virtual string? TableName { get; set; }
        public virtual string? Sri { get; set; }
        public virtual decimal? MpStart { get; set; }
        public virtual decimal? MpEnd { get; set; }
        public virtual decimal? LatStart { get; set; }
        public virtual decimal? LonStart { get; set; }
        public virtual string? Location { get; set; }
        public virtual string? Type { get; set; }
        public virtual string? DeviceType { get; set; }
        public virtual string? MountingType { get; set; }
        public virtual string? GroundTreatment { get; set; }
        public virtual string? LocalConnection { get; set; }
        public virtual string? InventoryDate { get; set; }
        public virtual string? InventoyCrew { get; set; }
    }
}
