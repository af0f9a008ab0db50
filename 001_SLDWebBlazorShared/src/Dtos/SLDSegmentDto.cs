/*
 * Segment of an Sri within a category, with its MpStart to MpEnd range and sheet layout settings.
 * Each setter raises the inherited OnPropertyChanged only on a real change. SegmentId builds a
 * text key from category, Sri and range that drives the hash, while equality compares those four
 * fields directly and ignores layout id, scale, type and rotation. GeoLocateSLDSegmentDto adds a
 * Point and inherits that equality.
 */
using System.Diagnostics;

namespace SLDWebBlazor.Shared.Dtos {
  [DebuggerDisplay("SegmentId={SegmentId},Sri={Sri},MpStart={MpStart},MpEnd={MpEnd},Scale={Scale}")]
  public class SLDSegmentDto : DTOBase {
    private int _categoryId;
    private string _sri;
    private decimal _mpStart;
    private decimal _mpEnd;
    private int _sheetLayoutId;
    private int _scale;
    private string _sheetLayoutType;
    private decimal _rotation;

    /// <summary>
    /// The n3 format gives three decimals with the current culture's group separator. For example,
    /// CategoryId 2, Sri X, 1.5 and 1234.25 give 2:X:1.500:1,234.250 under en-US.
    /// </summary>
    public virtual string SegmentId => $"{CategoryId}:{Sri}:{MpStart:n3}:{MpEnd:n3}";

    public virtual int CategoryId {
      get => _categoryId;
      set {
        if (_categoryId == value)
          return;
        _categoryId = value;
        OnPropertyChanged(nameof(CategoryId));
      }
    }

    public virtual string Sri {
      get => _sri;
      set {
        if (_sri == value)
          return;
        _sri = value;
        OnPropertyChanged(nameof(Sri));
      }
    }

    public virtual decimal MpStart {
      get => _mpStart;
      set {
        if (_mpStart == value)
          return;
        _mpStart = value;
        OnPropertyChanged(nameof(MpStart));
      }
    }

    public virtual decimal MpEnd {
      get => _mpEnd;
      set {
        if (_mpEnd == value)
          return;
        _mpEnd = value;
        OnPropertyChanged(nameof(MpEnd));
      }
    }

    public virtual int SheetLayoutId {
      get => _sheetLayoutId;
      set {
        if (_sheetLayoutId == value)
          return;
        _sheetLayoutId = value;
        OnPropertyChanged(nameof(SheetLayoutId));
      }
    }

    public virtual int Scale {
      get => _scale;
      set {
        if (_scale == value)
          return;
        _scale = value;
        OnPropertyChanged(nameof(Scale));
      }
    }

    public virtual string SheetLayoutType {
      get => _sheetLayoutType;
      set {
        if (_sheetLayoutType == value)
          return;
        _sheetLayoutType = value;
        OnPropertyChanged(nameof(SheetLayoutType));
      }
    }

    public virtual decimal Rotation {
      get => _rotation;
      set {
        if (_rotation == value)
          return;
        _rotation = value;
        OnPropertyChanged(nameof(Rotation));
      }
    }

    public override int GetHashCode() {
      // Equal decimals such as 1.5 and 1.50 format to the same SegmentId, so the hash agrees with
      // equality. Ranges that differ only past the third decimal merely share a hash.
      return HashCode.Combine(SegmentId);
    }
    public override bool Equals(object obj) {
      return this == obj as SLDSegmentDto;
    }

    public static bool operator ==(SLDSegmentDto x, SLDSegmentDto y) {
      if (ReferenceEquals(x, y))
        return true;
      if ((object)x == null || (object)y == null)
        return false;
      return (x.CategoryId == y.CategoryId && x.Sri == y.Sri && x.MpStart == y.MpStart && x.MpEnd == y.MpEnd);
    }

    public static bool operator !=(SLDSegmentDto x, SLDSegmentDto y) => !(x == y);
  }

  public class GeoLocateSLDSegmentDto : SLDSegmentDto { 
    /// <summary>
    /// Point takes no part in equality or hashing.
    /// </summary>
    public GeoLocateSldPointDto Point { get; set; }
  }
}
