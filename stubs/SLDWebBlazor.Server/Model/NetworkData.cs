using SLDWebBlazor.Shared.Dtos;

namespace SLDWebBlazor.Server.Model;

/// <summary>
/// The shape of Data/network.json: the road network and its lookups.
/// </summary>
public class NetworkData
{
    public DateTime Refreshed { get; set; }
    public List<SLDCategoryDto> Categories { get; set; } = new();
    public List<CountyDto> Counties { get; set; } = new();
    public List<MunicipalityDto> Municipalities { get; set; } = new();
    public List<NetworkRoute> Routes { get; set; } = new();
    public List<AddressData> Addresses { get; set; } = new();
    public List<VideoLogRouteDto> VideoLogs { get; set; } = new();
}
