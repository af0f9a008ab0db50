using SLDWebBlazor.Client.Dtos;

namespace SLDWebBlazor.Client.Services;

/// <summary>
/// Encapsulates the user configuration.  Maintains state that's not reflected in
/// the actual user settings.
/// </summary>
public interface IUserConfig
{
    SettingsDto Settings { get; }

    /// <summary>
    /// Await this before reading Settings, since they may still be loading.
    /// </summary>
    Task Initialization { get; }

    /// <summary>
    /// False means the settings came from defaults or the server rather than from browser local
    /// storage.
    /// </summary>
    bool SettingsLoadedFromLocalStorage { get; }
}
