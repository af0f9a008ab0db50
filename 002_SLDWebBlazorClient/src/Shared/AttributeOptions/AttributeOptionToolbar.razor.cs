using Microsoft.AspNetCore.Components;

namespace SLDWebBlazor.Client.Shared.AttributeOptions;

/// <summary>
/// Defaults, Clear and close buttons of the attribute selector; the first two pass the selected
/// segment's sheet layout type ("L" or "P").
/// </summary>
public partial class AttributeOptionToolbar
{
    [Parameter] public Action<string> SetDefaults { get; set; }
    [Parameter] public Action<string> Clear { get; set; }
}
