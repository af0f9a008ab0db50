/*
 * Retention basin record implementing IFeatureDto. Column attributes map its columns onto the
 * properties, including names with spaces such as Mp Start.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace SLDWebBlazor.Shared.Dtos {
  public class RetentionBasinDto : DTOBase, IFeatureDto {
    /// <summary>
    /// FeatureId, which IFeatureDto requires, comes from the Id column and is settable here.
    /// </summary>
    [Column("Id")]
    public int FeatureId { get; set; }
    [Column("Table_Name")]
    public string TableName { get; set; }
    public string Sri { get; set; }
    [Column("Mp Start")]
    public decimal? MpStart { get; set; }
    public decimal? LatStart { get; set; }
    public decimal? LonStart { get; set; }
    public string Location { get; set; }
    public string Condition { get; set; }
    [Column("Inventory Date")]
    public string InventoryDate { get; set; }
    [Column("Inventory Crew")]
    public string InventoryCrew { get; set; }
  }
}
