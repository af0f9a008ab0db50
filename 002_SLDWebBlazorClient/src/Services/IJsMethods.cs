/*
 * Bundles three read-only helper objects, native, Bootstrap and site, behind one interface.
 */
namespace SLDWebBlazor.Client.Services;

public interface IJsMethods
{
    NativeJs Native { get; }
    BootstrapJs Bootstrap { get; }
    SiteJs Site { get; }
}
