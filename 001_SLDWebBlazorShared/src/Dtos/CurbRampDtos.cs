/*
 * Defines three curb ramp record shapes. The left and right variants carry only an id, route and
 * start position. CurbRampDto holds the full inspection record, mapping snake_case column names
 * through Column attributes. None of the three overrides equality, so instances compare by
 * reference.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace SLDWebBlazor.Shared.Dtos
{
    public class CurbRampLeftDto : DTOBase, IFeatureDto
    {
        /// <summary>
        /// Read-only alias of CurbRampId.
        /// </summary>
        public int FeatureId => this.CurbRampId;
        public int CurbRampId { get; set; }
        public string Sri { get; set; }

        public decimal? MpStart { get; set; }
        public decimal? LatStart { get; set; }
        public decimal? LonStart { get; set; }
    }

    public class CurbRampRightDto : DTOBase, IFeatureDto
    {
        public int FeatureId => this.CurbRampId;
        public int CurbRampId { get; set; }
        public string Sri { get; set; }

        public decimal? MpStart { get; set; }
        public decimal? LatStart { get; set; }
        public decimal? LonStart { get; set; }
    }

    public class CurbRampDto : DTOBase, IFeatureDto
    {
        /// <summary>
        /// Alias of CurbRampId; the underlying column is "id".
        /// </summary>
        public int FeatureId => CurbRampId;

        [Column("id")]
        public int CurbRampId { get; set; }
        public string Sri { get; set; }

        [Column("mp_start")]
        public decimal? MpStart { get; set; }

        [Column("lat_start")]
        public decimal? LatStart { get; set; }

        [Column("long_start")]
        public decimal? LonStart { get; set; }
        /// <summary>
        /// Has no Column attribute, so its column is named by the property name itself.
        /// </summary>
        public decimal? Offset { get; set; }

        /// <summary>
        /// Nullable here, whereas CurbRampFeatureImageDto declares ClusterId as a plain int.
        /// </summary>
        [Column("cluster_id")]
        public int? ClusterId { get; set; }

        [Column("photo_id")]
        public string PhotoId { get; set; }
        /// <summary>
        /// Declared as short? here, while the attenuator and curb DTOs use int for Location.
        /// </summary>
        public short? Location { get; set; }

        [Column("location_descr")]
        public string LocationDescr { get; set; }
        /// <summary>
        /// The yes/no answers from here down are strings, whereas CurbRampFeatureImageDto holds the
        /// same answers as bool, so copying between the two needs an explicit conversion.
        /// </summary>
        public string Existing { get; set; }

        [Column("detectable_warning_surface")]
        public string DetectableWarningSurface { get; set; }

        [Column("flush_with_gutter")]
        public string FlushWithGutter { get; set; }

        [Column("flush_with_street")]
        public string FlushWithStreet { get; set; }

        [Column("landing_needed")]
        public string LandingNeeded { get; set; }

        [Column("landing_meets_width")]
        public string LandingMeetsWidth { get; set; }

        [Column("ramp_meets_width")]
        public string RampMeetsWidth { get; set; }

        [Column("ramp_aligns_crosswalk")]
        public string RampAlignsCrosswalk { get; set; }

        [Column("parent_sri")]
        public string ParentSri { get; set; }

        [Column("parent_mp_start")]
        public decimal? ParentMpStart { get; set; }

        /// <summary>
        /// Audit and inventory dates are DateTime? here, while other feature DTOs keep the
        /// inventory date as a string.
        /// </summary>
        [Column("created_date")]
        public DateTime? CreatedDate { get; set; }

        [Column("created_user_name")]
        public string CreatedUserName { get; set; }

        [Column("updt_date")]
        public DateTime? UpdtDate { get; set; }

        [Column("updt_user_name")]
        public string UpdtUserName { get; set; }

        [Column("inv_date")]
        public DateTime? InvDate { get; set; }

        [Column("inv_crew")]
        public string InvCrew { get; set; }

        [Column("photo_sri")]
        public string PhotoSri { get; set; }

        [Column("rd_name")]
        public string RdName { get; set; }

        [Column("rd_type")]
        public string RdType { get; set; }

        [Column("image_name")]
        public string ImageName { get; set; }
        /// <summary>
        /// These three have no Column attribute, so each relies on a column with the same name as
        /// the property.
        /// </summary>
        public string Camera { get; set; }
        public int? Series { get; set; }
        public string Direction { get; set; }
    }
}
