/*
 * Municipality name with its municipal and county codes as integers.
 */
namespace SLDWebBlazor.Shared.Dtos
{
    public class MunicipalityDto
    {
        public int MunicipalCode { get; set; }
        public int CountyCode { get; set; }
        public string? Name { get; set; }
    }
}
