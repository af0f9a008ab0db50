/*
 * Category record whose setters raise the inherited OnPropertyChanged only when the new value
 * differs. Equality, both operators and the hash rest on CategoryId alone, so Category text is
 * ignored.
 */
using System.Diagnostics;

namespace SLDWebBlazor.Shared.Dtos {
  [DebuggerDisplay("CategoryId={CategoryId},Category={Category}")]
  public class SLDCategoryDto : DTOBase {
    private int _categoryId;
    private string _category;

    public virtual int CategoryId {
      get => _categoryId;
      set {
        // Returning early on an equal value means a no-op set sends no change notification.
        if (_categoryId == value)
          return;
        _categoryId = value;
        OnPropertyChanged(nameof(CategoryId));
      }
    }

    public virtual string Category {
      get => _category;
      set {
        if (_category == value)
          return;
        _category = value;
        OnPropertyChanged(nameof(Category));
      }
    }

    public override int GetHashCode() {
      return CategoryId;
    }
    public override bool Equals(object obj) {
      // A non-SLDCategoryDto obj becomes null through as, which the operator turns into false.
      return this == obj as SLDCategoryDto;
    }

    public static bool operator ==(SLDCategoryDto x, SLDCategoryDto y) {
      if (ReferenceEquals(x, y))
        return true;
      if ((object)x == null || (object)y == null)
        return false;
      return (x.CategoryId == y.CategoryId);
    }

    public static bool operator !=(SLDCategoryDto x, SLDCategoryDto y) => !(x == y);
  }

}
