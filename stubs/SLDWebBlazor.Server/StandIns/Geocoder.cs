using SLDWebBlazor.Server.Model;
using SLDWebBlazor.Shared.Dtos;

namespace SLDWebBlazor.Server.StandIns;

/// <summary>
/// Stand-in for the geocoding service: it knows only the shipped addresses (Data/network.json).
/// An address matches on its street (case, punctuation and common abbreviations ignored), and on
/// the city and zip when they are given ("NJ" in the city box is taken as the state).
/// </summary>
public static class Geocoder
{
    private static readonly Dictionary<string, string> Abbreviations = new()
    {
        ["st"] = "street", ["rd"] = "road", ["ave"] = "avenue", ["ln"] = "lane", ["dr"] = "drive",
    };

    public static GeoLocateAddressCandidateDto? Find(IEnumerable<AddressData> addresses, GeoLocateAddressDto query)
    {
        var street = Normalize(query.Address);
        var city = Normalize(query.City ?? query.Region);
        if (city == "nj")
            city = "";
        var zip = query.Postal?.Trim() ?? "";
        var match = addresses.FirstOrDefault(a => street != "" && Normalize(a.Street) == street
            && (city == "" || Normalize(a.City).Contains(city) || city.Contains(Normalize(a.City)))
            && (zip == "" || a.Zip == zip));
        return match == null ? null : new GeoLocateAddressCandidateDto
        {
            Address = match.ToString(), Location = new GeoLocateAddressCandidateLocationDto { X = match.Lon, Y = match.Lat }, Score = 100,
        };
    }

    /// <summary>The nearest shipped address within a mile, else null.</summary>
    public static ReverseGeoLocateAddressDto? Reverse(IEnumerable<AddressData> addresses, decimal lat, decimal lon)
    {
        var nearest = addresses.MinBy(a => Geo.Miles(lat, lon, a.Lat, a.Lon));
        return nearest == null || Geo.Miles(lat, lon, nearest.Lat, nearest.Lon) > 1 ? null
            : new ReverseGeoLocateAddressDto { Street = nearest.Street, City = nearest.City, State = "NJ", Zip = nearest.Zip };
    }

    private static string Normalize(string? text) =>
        string.Join(' ', (text ?? "").ToLowerInvariant().Replace(".", " ").Replace(",", " ")
            .Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(w => Abbreviations.GetValueOrDefault(w, w)));
}
