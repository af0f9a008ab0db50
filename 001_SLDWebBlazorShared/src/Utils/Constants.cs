/*
 * Upper limits on primary and secondary attribute counts, kept separately for portrait and
 * landscape orientation.
 */
namespace SLDWebBlazor.Shared.Utils {
  public static class Constants {
    public const int PortraitPrimaryAttributesMax = 20;
    public const int PortraitSecondaryAttributesMax = 14;
    public const int LandscapePrimaryAttributesMax = 15;
    public const int LandscapeSecondaryAttributesMax = 5;
  }
}
