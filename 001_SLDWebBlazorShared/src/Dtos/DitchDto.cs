/*
 * Holds a linear ditch feature with start and end milepost and coordinates, as ILinearFeatureDto
 * requires. FeatureId is read directly from column "Id", and the class keeps reference equality.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace SLDWebBlazor.Shared.Dtos
{
    public class DitchDto : DTOBase, ILinearFeatureDto
    {
        [Column("Id")]
        public int FeatureId { get; set; }

        [Column("Table_Name")]
        public string TableName { get; set; }
        public string Sri { get; set; }

        [Column("Mp Start")]
        public decimal? MpStart { get; set; }

        /// <summary>
        /// The column name contains a space, so the attribute ties it to MpEnd.
        /// </summary>
        [Column("Mp End")]
        public decimal? MpEnd { get; set; }
        public decimal? LatStart { get; set; }
        public decimal? LatEnd { get; set; }
        public decimal? LonStart { get; set; }
        public decimal? LonEnd { get; set; }
        public string Location { get; set; }
        public string Type { get; set; }
        public string Condition { get; set; }

        [Column("Inventory Date")]
        public string InventoryDate { get; set; }

        [Column("Inventory Crew")]
        public string InventoryCrew { get; set; }
    }
}
