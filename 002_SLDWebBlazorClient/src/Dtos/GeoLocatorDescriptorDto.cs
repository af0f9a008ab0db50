/*
 * Holds a decimal latitude and longitude, an address string and a segment DTO from the shared
 * project.
 */
using System.Text.Json.Serialization;
using SLDWebBlazor.Shared.Dtos;

namespace SLDWebBlazor.Client.Dtos
{
    public class GeoLocatorDescriptorDto
    {
        public decimal Lat { get; set; }
        public decimal Lon { get; set; }

        public string Address { get; set; }

        public GeoLocateSLDSegmentDto SldSegment { get; set; }
    }
}
