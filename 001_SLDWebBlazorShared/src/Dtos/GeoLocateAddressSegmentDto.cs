/*
 * Pairs an address candidate with an SLD segment.
 */
namespace SLDWebBlazor.Shared.Dtos;

public class GeoLocateAddressSegmentDto : DTOBase
{
    public GeoLocateAddressCandidateDto? Candidate { get; set; }
    public GeoLocateSLDSegmentDto? Segment { get; set; }
}
