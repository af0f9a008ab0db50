/*
 * Holds a callbox feature record. FeatureId is stored directly from column "Id" rather than
 * aliasing another id, and without overrides the class keeps default reference equality.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace SLDWebBlazor.Shared.Dtos
{
    public class CallboxDto : DTOBase, IFeatureDto
    {
        [Column("Id")]
        public int FeatureId { get; set; }

        [Column("Table_Name")]
        public string TableName { get; set; }

        public string Sri { get; set; }

        /// <summary>
        /// The column name contains a space, so the attribute is needed to tie it to MpStart.
        /// </summary>
        [Column("Mp Start")]
        public decimal? MpStart { get; set; }
        public decimal? LatStart { get; set; }
        public decimal? LonStart { get; set; }
        public string Location { get; set; }
        public string Type { get; set; }
        public string Condition { get; set; }
    }
}
