/*
 * Pairs a numeric county code with its name.
 */
namespace SLDWebBlazor.Shared.Dtos
{
    public class CountyDto
    {
        public int CountyCode { get; set; }
        public string Name { get; set; }
    }
}
