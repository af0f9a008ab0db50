/*
 * Two sheet legend kinds: SLD has value zero and MMS value one.
 */
namespace SLDWebBlazor.Shared.Utils {
  public enum SheetLegendType { SLD, MMS }
}
