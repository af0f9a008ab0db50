/*
 * Carries a feature's table content and its title as two plain strings.
 */
namespace SLDWebBlazor.Client.Dtos
{
    public class FeatureHtmlDto
    {
        public string Table { get; set; }
        public string Title { get; set; }
    }
}
