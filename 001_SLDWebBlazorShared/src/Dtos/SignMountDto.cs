/*
 * Sign mount record implementing IFeatureDto, with virtual properties for position, mount details,
 * parent Sri and MpStart, offset and a RowIndex. It carries no Column attributes. SignMountId
 * alone decides equality, both operators and the hash.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Diagnostics;

namespace SLDWebBlazor.Shared.Dtos {
  [DebuggerDisplay("SignMountId={SignMountId},Sri={Sri},MpStart={MpStart}")]
  public class SignMountDto : DTOBase, IFeatureDto {
    /// <summary>
    /// Read-only alias, so setting SignMountId is the only way to change FeatureId.
    /// </summary>
    public int FeatureId => SignMountId;
    public virtual int SignMountId { get; set; }
    public virtual string Sri { get; set; }
    public virtual decimal? MpStart { get; set; }
    public virtual decimal? LatStart { get; set; }
    public virtual decimal? LonStart { get; set; }
    public virtual int? NumberPosts { get; set; }
    public virtual string SignMountType { get; set; }
    public virtual decimal? SignHeight { get; set; }
    public virtual string SignMountCondition { get; set; }
    /// <summary>
    /// Location is a single nullable char here, unlike the string or int Location on the other
    /// feature types.
    /// </summary>
    public virtual char? Location { get; set; }
    public virtual string LocationDescr { get; set; }
    public virtual DateTime? InvDate { get; set; }
    public virtual string GroundTreatment { get; set; }
    public virtual bool Illuminated { get; set; }
    public virtual bool Walkway { get; set; }
    public virtual string PhotoSri { get; set; }
    public virtual string ParentSri { get; set; }
    public virtual decimal? ParentMpStart { get; set; }
    public virtual decimal SignOffset { get; set; }
    public virtual long RowIndex { get; set; }

    /// <summary>
    /// Using the id as the hash matches the id-only equality.
    /// </summary>
    public override int GetHashCode() {
      return SignMountId;
    }
    public override bool Equals(object obj) {
      return this == obj as SignMountDto;
    }

    public static bool operator ==(SignMountDto x, SignMountDto y) {
      if (ReferenceEquals(x, y))
        return true;
      if ((object)x == null || (object)y == null)
        return false;
      return (x.SignMountId == y.SignMountId);
    }

    public static bool operator !=(SignMountDto x, SignMountDto y) => !(x == y);
  }
}
