/*
 * Holds a title plus pre-rendered HTML for a parent table and for child tables.
 */
namespace SLDWebBlazor.Shared.Dtos;

public class FeatureLayoutDto : DTOBase
{
    public string? Title { get; set; }
    public string? ParentTableHtml { get; set; }
    public string? ChildTablesHtml { get; set; }
}
