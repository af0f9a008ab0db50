/*
 * Road entry with change-notifying CategoryId, Sri and SldName. Two entries are equal when
 * CategoryId and Sri match, whatever their SldName.
 */
using System.Diagnostics;

namespace SLDWebBlazor.Shared.Dtos {
  [DebuggerDisplay("CategoryId={CategoryId},Sri={Sri},SldName={SldName}")]
  public class SLDRoadDto : DTOBase {
    private int _categoryId;
    private string _sri;
    private string _sldName;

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

    public virtual string SldName {
      get => _sldName;
      set {
        if (_sldName == value)
          return;
        _sldName = value;
        OnPropertyChanged(nameof(SldName));
      }
    }

    public override int GetHashCode() {
      // Hashes the text "Sri.CategoryId", for example Sri A1 with CategoryId 3 gives "A1.3". It
      // uses the same two fields as equality, and because string hashes are randomized per process
      // in .NET Core, the value is not stable across runs.
      return $"{Sri}.{CategoryId}".GetHashCode();
    }
    public override bool Equals(object obj) {
      return this == obj as SLDRoadDto;
    }

    public static bool operator ==(SLDRoadDto x, SLDRoadDto y) {
      if (ReferenceEquals(x, y))
        return true;
      // Casting to object makes these null checks compare references instead of re-entering this
      // operator.
      if ((object)x == null || (object)y == null)
        return false;
      return (x.CategoryId == y.CategoryId && x.Sri == y.Sri);
    }

    public static bool operator !=(SLDRoadDto x, SLDRoadDto y) => !(x == y);
  }

}
