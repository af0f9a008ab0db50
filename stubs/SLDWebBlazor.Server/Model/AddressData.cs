namespace SLDWebBlazor.Server.Model;

/// <summary>
/// One shipped address with its location, all the geocoder stand-in knows.
/// </summary>
public class AddressData
{
    public string Street { get; set; } = "";
    public string City { get; set; } = "";
    public string Zip { get; set; } = "";
    public decimal Lat { get; set; }
    public decimal Lon { get; set; }

    public override string ToString() => $"{Street}, {City}, NJ {Zip}";
}
