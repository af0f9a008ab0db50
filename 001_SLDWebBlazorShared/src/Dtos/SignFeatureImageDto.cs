/*
 * Sign image row extending FeatureImageBaseDto with sign attributes. Every property is virtual,
 * SignId is read from the Id column, and SignId alone drives equality and the hash.
 */
using System.Diagnostics;
using System.ComponentModel.DataAnnotations.Schema;

namespace SLDWebBlazor.Shared.Dtos {
  [DebuggerDisplay("Id={Id},SignMountId={SignMountId},Year={Year},Sri={Sri},ImageName={ImageName}")]
  public class SignFeatureImageDto : FeatureImageBaseDto {
    [Column("Id")]
    public virtual int SignId { get; set; }
    public virtual int SignMountId { get; set; }
    public virtual decimal? MpStart { get; set; }
    public virtual string SignType { get; set; }
    public virtual string SignText { get; set; }
    public virtual string SignCondition { get; set; }
    public virtual string Size { get; set; }
    public virtual string SignCode { get; set; }
    /// <summary>
    /// Modified and Grouping are bool here, while SignDto stores modified and grouping as int.
    /// </summary>
    public virtual bool Modified { get; set; }
    public virtual bool Grouping { get; set; }

    public override int GetHashCode() {
      return SignId;
    }
    public override bool Equals(object obj) {
      return this == obj as SignFeatureImageDto;
    }

    /// <summary>
    /// Reference-equal or both-null pairs are equal, and a single null side makes them unequal.
    /// Otherwise only SignId is compared.
    /// </summary>
    public static bool operator ==(SignFeatureImageDto x, SignFeatureImageDto y) {
      if (ReferenceEquals(x, y))
        return true;
      if ((object)x == null || (object)y == null)
        return false;
      return (x.SignId == y.SignId);
    }

    public static bool operator !=(SignFeatureImageDto x, SignFeatureImageDto y) => !(x == y);
  }
}
