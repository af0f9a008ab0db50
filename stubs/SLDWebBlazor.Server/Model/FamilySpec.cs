using System.Text.Json;

namespace SLDWebBlazor.Server.Model;

/// <summary>
/// Where one feature family sits on every route: at Start, Start + Step, ... (Sides rows at each
/// place, Length miles long for linear families). Each field takes its values in turn, row by row.
/// </summary>
public class FamilySpec
{
    public decimal Start { get; set; }
    public decimal Step { get; set; }
    public decimal Length { get; set; }
    public int Sides { get; set; } = 1;
    public Dictionary<string, JsonElement[]> Fields { get; set; } = new();
    /// <summary>Sign mounts only: [type, text, code, size, condition], taken in turn.</summary>
    public List<string[]> Signs { get; set; } = new();
}
