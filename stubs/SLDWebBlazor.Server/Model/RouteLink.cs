namespace SLDWebBlazor.Server.Model;

/// <summary>
/// Where a route crosses another: Mp on Sri, ToMp on ToSri.
/// </summary>
public record RouteLink(int Id, string Sri, decimal Mp, string ToSri, decimal ToMp);
