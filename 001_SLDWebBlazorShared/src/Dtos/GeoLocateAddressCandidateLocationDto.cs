/*
 * Point with X and Y, where Latitude aliases Y and Longitude aliases X, so writing either name
 * changes the other.
 */
namespace SLDWebBlazor.Shared.Dtos;

public class GeoLocateAddressCandidateLocationDto : DTOBase
{
    public decimal X { get; set; }
    public decimal Y { get; set; }
    public decimal Latitude { get { return Y; } set { Y = value; } }
    public decimal Longitude { get { return X; } set { X = value; } }
}
