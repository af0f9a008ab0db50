/*
 * Describes an image of a curb ramp intersection, keyed by the "Id" column and its cluster, with
 * default reference equality.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace SLDWebBlazor.Shared.Dtos
{
    public class CurbRampIntersectionFeatureImageDto : FeatureImageBaseDto
    {
        [Column("Id")]
        public int CurbRampIntersectionId { get; set; }
        public int ClusterId { get; set; }
        public decimal? MpStart { get; set; }
    }
}
