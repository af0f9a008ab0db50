/*
 * Headwall point record holding id, table name, Sri, starting milepost and coordinates, location,
 * condition and inventory fields, with Column attributes for source names that differ. It
 * overrides no equality, so comparisons are by reference.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace SLDWebBlazor.Shared.Dtos;

public class HeadwallDto : DTOBase, IFeatureDto
{
    [Column("Id")]
    public int FeatureId { get; set; }
    [Column("Table_Name")]
    public string? TableName { get; set; }
    public string? Sri { get; set; }
    [Column("Mp Start")]
    public decimal? MpStart { get; set; }
    public decimal? LatStart { get; set; }
    public decimal? LonStart { get; set; }
    public string? Location { get; set; }
    public string? Condition { get; set; }
    [Column("Inventory Date")]
    public string? InventoryDate { get; set; }
    [Column("Inventory Crew")]
    public string? InventoryCrew { get; set; }
}
