/*
 * Loads user settings as JSON from browser local storage under "SLDSettings" through JS interop,
 * falling back to a new SettingsDto when nothing usable is stored. Blank or non-positive road
 * style values are then replaced with defaults. After that, handlers are attached so that any
 * property change, and any change to the three watched collections, writes the whole settings
 * object back. Settings is null until Initialization completes, so callers await that task first;
 * Dispose detaches the handlers.
 */
using System;
using System.Text.Json;
using System.Threading.Tasks;
using SLDWebBlazor.Client.Dtos;
using SLDWebBlazor.Shared.Utils;

namespace SLDWebBlazor.Client.Services
{
    public class UserConfig : IUserConfig, IDisposable
    {
        private readonly IJsMethods _js;
        public SettingsDto Settings { get; private set; }
        public Task Initialization { get; }
        /// <summary>
        /// True only when a stored copy whose schema version matches the current one was
        /// deserialized.
        /// </summary>
        public bool SettingsLoadedFromLocalStorage { get; private set; } = false;

        public UserConfig(IJsMethods js)
        {
            _js = js;
            Initialization = InitializeAsync();
        }
        
        private async Task InitializeAsync()
        {
            // Any exception is swallowed and leaves Settings null, so defaults apply; a stored
            // value of "null", for example, throws at the schema check and falls through to a new
            // SettingsDto.
            try
            {
                var settingsJson = await _js.Native.GetLocalStorageItem("SLDSettings");
                if (settingsJson != null)
                {
                    var options = new JsonSerializerOptions();
                    options.Converters.Add(new ObservableStringCollectionConverter());
                    options.WriteIndented = true;
                    options.PropertyNameCaseInsensitive = true;
                    var settings = JsonSerializer.Deserialize<SettingsDto>(settingsJson, options);
                    // On a schema mismatch, ClearLocalStorage is called and defaults are used; the
                    // next change then saves the settings in the current schema.
                    if (settings.SchemaVersion != SettingsDto.CurrentSchemaVersion)
                    {
                        _js.Native.ClearLocalStorage();
                    }
                    else
                    {
                        Settings = settings;
                    }
                }
            }
            catch { }

            if (Settings == null)
            {
                Settings = new();
            }
            else
            {
                SettingsLoadedFromLocalStorage = true;
            }

            #region Ensure SLD Color+Style Settings Aren't Null, rather replaced them their hard-coded default values
            // Blank, NaN or non-positive values are replaced; for example, a stored opacity of 0
            // becomes .75 and a size of -1 becomes 2.
            if (string.IsNullOrWhiteSpace(Settings.SldRoadsColor)) { Settings.SldRoadsColor = "#FF0000"; }
            if (string.IsNullOrWhiteSpace(Settings.SldRoadsStyle)) { Settings.SldRoadsStyle = "dash"; }
            if (double.IsNaN(Settings.SldRoadsOpacity) || Settings.SldRoadsOpacity <= 0) { Settings.SldRoadsOpacity = .75; }
            if (double.IsNaN(Settings.SldRoadsSize) || Settings.SldRoadsSize <= 0) { Settings.SldRoadsSize = 2; }
            #endregion

            // Handlers are attached only after the defaults are filled in, so those assignments
            // trigger no save; they persist on the next change.
            Settings.PropertyChanged += SettingsPropertyChanged;
            Settings.HiddenFeatures.CollectionChanged += HiddenFeaturesCollectionChanged;
            Settings.SelectedLandscapeAttributes.CollectionChanged += SelectedLandscapeAttributes_CollectionChanged;
            Settings.SelectedPortraitAttributes.CollectionChanged += SelectedPortraitAttributes_CollectionChanged;
        }

        private void SelectedPortraitAttributes_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            SaveSettings();
        }

        private void SelectedLandscapeAttributes_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            SaveSettings();
        }

        private void HiddenFeaturesCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            SaveSettings();
        }

        private void SettingsPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            SaveSettings();
        }

        private void SaveSettings()
        {
            // Every change rewrites the full settings JSON under the same key that is read at
            // startup.
            var settingsJson = JsonSerializer.Serialize(Settings);
            _js.Native.SetLocalStorageItem("SLDSettings", settingsJson);
        }

        public void Dispose()
        {
            // Settings must already be set, so Dispose relies on Initialization having completed.
            Settings.PropertyChanged -= SettingsPropertyChanged;
            Settings.HiddenFeatures.CollectionChanged -= HiddenFeaturesCollectionChanged;
            Settings.SelectedLandscapeAttributes.CollectionChanged -= SelectedLandscapeAttributes_CollectionChanged;
            Settings.SelectedPortraitAttributes.CollectionChanged -= SelectedPortraitAttributes_CollectionChanged;
            GC.SuppressFinalize(this);
        }
    }
}
