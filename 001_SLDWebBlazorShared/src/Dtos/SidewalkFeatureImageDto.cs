/*
 * Sidewalk image row extending FeatureImageBaseDto with a SidewalkId read from the Id column,
 * MpStart/MpEnd and end coordinates. Equality and the hash use SidewalkId alone.
 */
using System.Diagnostics;
using System.ComponentModel.DataAnnotations.Schema;

namespace SLDWebBlazor.Shared.Dtos {
  [DebuggerDisplay("Sri={Sri},MpStart={MpStart},ImageName={ImageName}")]
  public class SidewalkFeatureImageDto : FeatureImageBaseDto {
    [Column("Id")]
    public int SidewalkId { get; set; }
    public decimal? MpStart { get; set; }
    public decimal? MpEnd { get; set; }
    public decimal? LatEnd { get; set; }
    public decimal? LonEnd { get; set; }

    /// <summary>
    /// Fields inherited from FeatureImageBaseDto play no part here, so two images sharing a
    /// SidewalkId compare equal.
    /// </summary>
    public override int GetHashCode() {
      return SidewalkId;
    }
    public override bool Equals(object obj) {
      return this == obj as SidewalkFeatureImageDto;
    }

    public static bool operator ==(SidewalkFeatureImageDto x, SidewalkFeatureImageDto y) {
      if (ReferenceEquals(x, y))
        return true;
      if ((object)x == null || (object)y == null)
        return false;
      return (x.SidewalkId == y.SidewalkId);
    }

    public static bool operator !=(SidewalkFeatureImageDto x, SidewalkFeatureImageDto y) => !(x == y);
  }
}
