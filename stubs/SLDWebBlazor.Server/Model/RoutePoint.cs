namespace SLDWebBlazor.Server.Model;

/// <summary>
/// A point every hundredth of a mile along a route, for the nearest-point searches.
/// </summary>
public record RoutePoint(int Id, string Sri, decimal Mp, decimal Lat, decimal Lon);
