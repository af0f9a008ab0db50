/*
 * Fence segment between two mileposts, with start and end coordinates, location, type, condition
 * and inventory fields. Column attributes give the source names that contain spaces or differ in
 * case. Unlike the id-keyed DTOs here, it overrides no equality, so instances compare by
 * reference.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace SLDWebBlazor.Shared.Dtos;

public class FenceDto : DTOBase, ILinearFeatureDto, IFeatureDto
{
    [Column("Id")]
    public int FeatureId { get; set; }
    [Column("Table_Name")]
    public string? TableName { get; set; }
    public string? Sri { get; set; }
    [Column("Mp Start")]
    public decimal? MpStart { get; set; }
    [Column("Mp End")]
    public decimal? MpEnd { get; set; }
    public decimal? LatStart { get; set; }
    public decimal? LatEnd { get; set; }
    public decimal? LonStart { get; set; }
    public decimal? LonEnd { get; set; }
    public string? Location { get; set; }
    public string? Type { get; set; }
    public string? Condition { get; set; }
    [Column("Inventory Date")]
    public string? InventoryDate { get; set; }
    [Column("Inventory Crew")]
    public string? InventoryCrew { get; set; }
}
