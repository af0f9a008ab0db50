/*
 * Undefined is zero, the unset default, and Scale1 to Scale4 are one to four.
 */
namespace SLDWebBlazor.Shared.Utils {
  public enum SheetScale { Undefined, Scale1, Scale2, Scale3, Scale4 }
}
