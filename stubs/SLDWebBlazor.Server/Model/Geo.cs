namespace SLDWebBlazor.Server.Model;

/// <summary>
/// Great-circle distance, enough for the nearest-point searches over a few miles.
/// </summary>
public static class Geo
{
    private const double EarthRadiusMiles = 3958.8;

    public static double Miles(decimal lat1, decimal lon1, decimal lat2, decimal lon2)
    {
        static double Rad(decimal degrees) => (double)degrees * Math.PI / 180;
        var dLat = Rad(lat2 - lat1);
        var dLon = Rad(lon2 - lon1);
        var a = Math.Pow(Math.Sin(dLat / 2), 2) + Math.Cos(Rad(lat1)) * Math.Cos(Rad(lat2)) * Math.Pow(Math.Sin(dLon / 2), 2);
        return 2 * EarthRadiusMiles * Math.Asin(Math.Sqrt(a));
    }
}
