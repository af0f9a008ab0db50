/*
 * One geocoding match: the matched address, its location and a match score.
 */
namespace SLDWebBlazor.Shared.Dtos;

public class GeoLocateAddressCandidateDto : DTOBase
{
    public string? Address { get; set; }
    public GeoLocateAddressCandidateLocationDto? Location { get; set; }
    public decimal Score { get; set; }
}
