/*
 * Flat quick-search result row: an Sri with its MpStart/MpEnd range, name, category, rank, sheet
 * layout fields and the segment's own range.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace SLDWebBlazor.Shared.Dtos {
  public class QuickSearchDto {
    public string Sri { get; set; }

    [Column("Mp_Start")]
    public decimal MpStart { get; set; }

    [Column("Mp_End")]
    public decimal MpEnd { get; set; }

    public string SldName { get; set; }

    public string Category { get; set; }

    public int Rank { get; set; }

    /// <summary>
    /// SheetLayoutId is read from the column named Id, not from a column matching its own name.
    /// </summary>
    [Column("Id")]
    public int SheetLayoutId { get; set; }

    public string Type { get; set; }

    public int Scale { get; set; }

    public decimal Rotation { get; set; }

    public decimal SegmentMpStart { get; set; }

    public decimal SegmentMpEnd { get; set; }
  }
}
