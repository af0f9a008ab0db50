using Microsoft.JSInterop;

namespace SLDWebBlazor.Client.Services;

/// <summary>
/// Creates the three interop wrappers once; SiteJs gets this object to reach the others.
/// </summary>
public class JsMethods : IJsMethods
{
    public NativeJs Native { get; }
    public BootstrapJs Bootstrap { get; }
    public SiteJs Site { get; }

    public JsMethods(IJSRuntime jsr)
    {
        Native = new NativeJs(jsr);
        Bootstrap = new BootstrapJs(jsr);
        Site = new SiteJs(jsr, this);
    }
}
