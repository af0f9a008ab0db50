/*
 * Sidewalk record exposed as an ILinearFeatureDto, with MpStart/MpEnd, start and end coordinates,
 * a parent Sri range and descriptive fields. Column attributes map snake_case and spaced column
 * names. Identity rests on SidewalkId alone for equality, both operators and the hash.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Diagnostics;

namespace SLDWebBlazor.Shared.Dtos {
  [DebuggerDisplay("Sri={Sri},MpStart={MpStart},ParentSri={ParentSri},ParentMpStart={ParentMpStart},RowIndex={RowIndex}")]
  public class SidewalkDto : DTOBase, ILinearFeatureDto {
    /// <summary>
    /// Read-only alias of SidewalkId that satisfies the interface's getter-only FeatureId.
    /// </summary>
    public int FeatureId => SidewalkId;

    [Column("id")]
    public int SidewalkId { get; set; }
    public string Sri { get; set; }
    [Column("mp_start")]
    public decimal? MpStart { get; set; }
    [Column("mp_end")]
    public decimal? MpEnd { get; set; }
    public decimal? LatStart { get; set; }
    public decimal? LatEnd { get; set; }
    public decimal? LonStart { get; set; }
    public decimal? LonEnd { get; set; }
    public int Location { get; set; }
    public string LocationDesc { get; set; }
    public string Type { get; set; }
    public string Condition { get; set; }
    public decimal Width { get; set; }
    [Column("Inventory Date")]
    public string InventoryDate { get; set; }
    [Column("Inventory Crews")]
    public string InventoryCrew { get; set; }
    [Column("parent_sri")]
    public string ParentSri { get; set; }
    [Column("parent_mp_start")]
    public decimal? ParentMpStart { get; set; }
    [Column("parent_mp_end")]
    public decimal? ParentMpEnd { get; set; }
    public virtual long RowIndex { get; set; }

    /// <summary>
    /// Returning the id keeps the hash consistent with equality. Two rows with the same SidewalkId
    /// but a different Sri or range compare equal.
    /// </summary>
    public override int GetHashCode() {
      return SidewalkId;
    }
    public override bool Equals(object obj) {
      return this == obj as SidewalkDto;
    }

    public static bool operator ==(SidewalkDto x, SidewalkDto y) {
      if (ReferenceEquals(x, y))
        return true;
      if ((object)x == null || (object)y == null)
        return false;
      return (x.SidewalkId == y.SidewalkId);
    }

    public static bool operator !=(SidewalkDto x, SidewalkDto y) => !(x == y);

  }

}
