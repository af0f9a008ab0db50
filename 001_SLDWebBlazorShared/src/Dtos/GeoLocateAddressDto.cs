/*
 * Address parts with Street, State and Zip as read-only aliases. ToString joins them as "Street,
 * City, State Zip" and prints null parts as empty.
 */
namespace SLDWebBlazor.Shared.Dtos;

public class GeoLocateAddressDto : DTOBase
{
    public string? Address { get; set; }
    public string? City { get; set; }
    public string? Region { get; set; }
    public string? Postal { get; set; }
    public string? Street => Address;
    public string? State => Region;
    public string? Zip => Postal;
    
    public override string ToString()
    {
        return $"{Street}, {City}, {State} {Zip}";
    }
}
