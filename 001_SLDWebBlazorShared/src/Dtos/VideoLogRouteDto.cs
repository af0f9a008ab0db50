/*
 * Route entry with category, Sri, name, direction, an MpStart/MpEnd range and three optional
 * related route strings, each exposed through a Has flag. RouteId keys the hash, while equality
 * compares Sri, MpStart and MpEnd and ignores CategoryId.
 */
using System.Diagnostics;

namespace SLDWebBlazor.Shared.Dtos {
  [DebuggerDisplay("CategoryId={CategoryId},Sri={Sri},MpStart={MpStart},MpEnd={MpEnd}")]
  public class VideoLogRouteDto : DTOBase {

    /// <summary>
    /// n3 gives three decimals with culture group separators, for example Sri R with 0.5 and 12
    /// gives R:0.500:12.000. Equal decimals always give equal text, which keeps the hash
    /// consistent.
    /// </summary>
    public virtual string RouteId => $"{Sri}:{MpStart:n3}:{MpEnd:n3}";

    public int CategoryId { get; set; }
    public string Category { get; set; }
    public string Sri { get; set; }
    public string SldName { get; set; }
    public string TravelDirection { get; set; }
    public decimal MpStart { get; set; }
    public decimal MpEnd { get; set; }
    public int SldMasterId { get; set; }

    public string Secondary { get; set; }
    public string ExpressPrimary { get; set; }
    public string ExpressSecondary { get; set; }

    /// <summary>
    /// Only null counts as absent, so an empty string still reports true.
    /// </summary>
    public bool HasSecondary => Secondary != null;
    public bool HasExpressPrimary => ExpressPrimary != null;
    public bool HasExpressSecondary => ExpressSecondary != null;

    public override int GetHashCode() {
      return HashCode.Combine(RouteId);
    }

    public override bool Equals(object obj) {
      return this == obj as VideoLogRouteDto;
    }

    public static bool operator ==(VideoLogRouteDto x, VideoLogRouteDto y) {
      if (ReferenceEquals(x, y))
        return true;
      if ((object)x == null || (object)y == null)
        return false;
      return (x.Sri == y.Sri
        && x.MpStart == y.MpStart
        && x.MpEnd == y.MpEnd
        );
    }

    public static bool operator !=(VideoLogRouteDto x, VideoLogRouteDto y) => !(x == y);

  }

}
