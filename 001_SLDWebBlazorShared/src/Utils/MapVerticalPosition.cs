/*
 * Two vertical map placements: Top is zero and Bottom is one.
 */
namespace SLDWebBlazor.Shared.Utils {
  public enum MapVerticalPosition {
    Top, Bottom
  }

}
