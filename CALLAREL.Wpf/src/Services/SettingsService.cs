/*
 * Reads and writes the application's persisted user settings through the generated
 * Settings.Default store, choosing the stored property by a Setting enum value. Simple values
 * (strings, doubles, ints, bools) are stored directly, while composite settings objects and the pH
 * calibration list are stored as JSON strings: Newtonsoft serializes them on write and
 * deserializes them on every read, so each GetSetting call returns a new object. UpgradeSettings
 * is meant to run before any reads so that values from an earlier application version are carried
 * over. An unknown Setting value raises an error notification through the MvvmCross IoC container
 * instead of throwing.
 */
using JALDATIX.Standard.Services;
using JALDATIX.Standard.Json.ContractResolver;
using MvvmCross;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using CALLAREL.DataModel.Serializables;
using CALLAREL.DataModel.Serializables.Settings;
using CALLAREL.Standard.Definitions.Enums;
using CALLAREL.Standard.Services;
using CALLAREL.Wpf.Properties;

namespace CALLAREL.Wpf.Services
{
    /// <summary>
    /// Service for managing application settings.
    /// </summary>
    public class SettingsService : ISettingsService
    {
        /// <summary>
        /// Upgrades settings to the latest version if necessary.
        /// </summary>
        public void UpgradeSettings()
        {
            // Both strings must parse as System.Version, or the constructor throws. The comparison
            // is per numeric component, so "1.10.0" is newer than "1.9.0".
            Version settingsVersion = new(Settings.Default.SettingsVersion);
            Version currentVersion = new(Application.GetVersion());

            // Example: a stored "2.3.0" with application "2.4.0" takes the upgrade branch once.
            // After the version is stamped, the next start with "2.4.0" takes the Reload branch.
            if (settingsVersion < currentVersion)
            {
                // Upgrade copies values from the previous version's settings storage. The first
                // Save persists them before the version stamp is written.
                Settings.Default.Upgrade();
                Settings.Default.Save();
                // The new version is stamped only after the migrated values are saved, so later
                // starts compare equal and skip Upgrade.
                Settings.Default.SettingsVersion = Application.GetVersion();
                Settings.Default.Save();
            }
            else
            {
                // Reload re-reads the persisted values and discards any unsaved in-memory changes.
                Settings.Default.Reload();
            }
        }

        /// <summary>
        /// Retrieves multiple settings.
        /// </summary>
        /// <param name="settings">The list of settings to retrieve.</param>
        /// <returns>A list of setting values.</returns>
        public List<object> GetSettings(List<Setting> settings)
        {
            // Results are added in input order, so result[i] is the value for settings[i]. An
            // unknown setting contributes a null entry at its position, and an empty input returns
            // an empty list.
            List<object> result = [];

            foreach (var setting in settings)
            {
                result.Add(GetSetting(setting));
            }

            return result;
        }

        /// <summary>
        /// Retrieves the value of a specified setting.
        /// </summary>
        /// <param name="setting">The setting to retrieve.</param>
        /// <returns>The value of the setting.</returns>
        public object GetSetting(Setting setting)
        {
            switch (setting)
            {
                case Setting.Language:
                    return Settings.Default.Language;
                case Setting.ApplicationScale:
                    return Settings.Default.ApplicationScale;
                case Setting.IsApplicationScaleConfigured:
                    return Settings.Default.IsApplicationScaleConfigured;
                case Setting.IsRestApiConfigured:
                    return Settings.Default.IsRestApiConfigured;
                case Setting.RestApiConfiguration:
                    // Only this read uses a custom contract resolver. SetSetting serializes
                    // RestApiConfiguration with default Newtonsoft settings.
                    JsonSerializerSettings jsonSerialSettings = new()
                    {
                        ContractResolver = new InternalSetterResolver()
                    };

                    return JsonConvert.DeserializeObject<RestApiConfiguration>(Settings.Default.RestApiConfigurationJson, jsonSerialSettings);
                case Setting.GeneralSettings:
                    // Each JSON-backed case returns a freshly deserialized instance, so changing
                    // the returned object does not alter the stored setting until it is passed
                    // back to SetSetting.
                    return JsonConvert.DeserializeObject<GeneralSettings>(Settings.Default.GeneralSettingsJson);
                case Setting.ConcernSettings:
                    return JsonConvert.DeserializeObject<ConcernSettings>(Settings.Default.ConcernSettingsJson);
                case Setting.DeviceSettings:
                    return JsonConvert.DeserializeObject<DeviceSettings>(Settings.Default.DeviceSettingsJson);
                case Setting.LayoutSettings:
                    return JsonConvert.DeserializeObject<LayoutSettings>(Settings.Default.LayoutSettingsJson);
                case Setting.AnalysisSettings:
                    return JsonConvert.DeserializeObject<AnalysisSettings>(Settings.Default.AnalysisSettingsJson);
                case Setting.InterpretationSettings:
                    return JsonConvert.DeserializeObject<InterpretationSettings>(Settings.Default.InterpretationSettingsJson);
                case Setting.ProductSettings:
                    return JsonConvert.DeserializeObject<ProductSettings>(Settings.Default.ProductSettingsJson);
                case Setting.IsAdvancedSettingsActive:
                    return Settings.Default.IsAdvancedSettingsActive;
                case Setting.OptimalPixelclock:
                    return Settings.Default.OptimalPixelclock;
                case Setting.IsOptimalPixelclockDetermined:
                    return Settings.Default.IsOptimalPixelclockDetermined;
                case Setting.PhCalibrationResults:
                    // The calibrations are stored as a JSON array and read back as a concrete
                    // List<CalibrationInfo>.
                    return JsonConvert.DeserializeObject<List<CalibrationInfo>>(Settings.Default.PhCalibrationsJson);
                case Setting.IsFirstStart:
                    return Settings.Default.IsFirstStart;
                case Setting.ResetAnalysisSettings:
                    return Settings.Default.ResetAnalysisSettings;
                case Setting.ResetLicenseEvaluation:
                    return Settings.Default.ResetLicenseEvaluation;
                case Setting.ProductWebApiUrl:
                    return Settings.Default.ProductWebApiUrl;
                default:
                    // The notification is the only signal for an unrecognized setting. Callers
                    // receive null despite the non-nullable object return type.
                    MvvmCross.Mvx.IoCProvider!.Resolve<INotificationService>().ShowNotification(NotificationSeverity.Error, $"Setting {setting} does not exist.", 5);
                    return null!;
            }
        }

        /// <summary>
        /// Sets the value of a specified setting.
        /// </summary>
        /// <param name="setting">The setting to update.</param>
        /// <param name="param">The new value for the setting.</param>
        public void SetSetting(Setting setting, object param)
        {
            switch (setting)
            {
                case Setting.Language:
                    // Language has no type check: any object is stored through its ToString(), and
                    // a null param throws because ToString() is called on it.
                    Settings.Default.Language = param.ToString()!;
                    break;
                case Setting.ApplicationScale:
                    // Type patterns match the exact boxed type, so a boxed int such as 1 is
                    // ignored here and only a double such as 1.0 is stored.
                    if (param is double)
                        Settings.Default.ApplicationScale = (double)param;
                    break;
                case Setting.IsApplicationScaleConfigured:
                    if (param is bool)
                        Settings.Default.IsApplicationScaleConfigured = (bool)param;
                    break;
                case Setting.IsRestApiConfigured:
                    if (param is bool)
                        Settings.Default.IsRestApiConfigured = (bool)param;
                    break;
                case Setting.RestApiConfiguration:
                    // A param of the wrong type leaves the stored JSON unchanged. Execution still
                    // falls through to Save, so the call succeeds silently.
                    if (param is RestApiConfiguration)
                        Settings.Default.RestApiConfigurationJson = JsonConvert.SerializeObject(param);
                    break;
                case Setting.GeneralSettings:
                    if (param is GeneralSettings)
                        Settings.Default.GeneralSettingsJson = JsonConvert.SerializeObject(param);
                    break;
                case Setting.ConcernSettings:
                    if (param is ConcernSettings)
                        Settings.Default.ConcernSettingsJson = JsonConvert.SerializeObject(param);
                    break;
                case Setting.DeviceSettings:
                    if (param is DeviceSettings)
                        Settings.Default.DeviceSettingsJson = JsonConvert.SerializeObject(param);
                    break;
                case Setting.LayoutSettings:
                    if (param is LayoutSettings)
                        Settings.Default.LayoutSettingsJson = JsonConvert.SerializeObject(param);
                    break;
                case Setting.AnalysisSettings:
                    if (param is AnalysisSettings)
                        Settings.Default.AnalysisSettingsJson = JsonConvert.SerializeObject(param);
                    break;
                case Setting.InterpretationSettings:
                    if (param is InterpretationSettings)
                        Settings.Default.InterpretationSettingsJson = JsonConvert.SerializeObject(param);
                    break;
                case Setting.ProductSettings:
                    if (param is ProductSettings)
                        Settings.Default.ProductSettingsJson = JsonConvert.SerializeObject(param);
                    break;
                case Setting.IsAdvancedSettingsActive:
                    if (param is bool)
                        Settings.Default.IsAdvancedSettingsActive = (bool)param;
                    break;
                case Setting.OptimalPixelclock:
                    // Only a boxed int matches, so a long or a double pixel clock value is
                    // ignored.
                    if (param is int)
                        Settings.Default.OptimalPixelclock = (int)param;
                    break;
                case Setting.IsOptimalPixelclockDetermined:
                    if (param is bool)
                        Settings.Default.IsOptimalPixelclockDetermined = (bool)param;
                    break;
                case Setting.PhCalibrationResults:
                    if (param is IEnumerable<CalibrationInfo>)
                    {
                        // Any IEnumerable<CalibrationInfo>, such as an array or a query, is
                        // accepted and enumerated once into a list before it is serialized, so it
                        // is stored as a JSON array.
                        List<CalibrationInfo> calibrations = new((IEnumerable<CalibrationInfo>)param);
                        Settings.Default.PhCalibrationsJson = JsonConvert.SerializeObject(calibrations);
                    }
                    break;
                case Setting.IsFirstStart:
                    if (param is bool)
                        Settings.Default.IsFirstStart = (bool)param;
                    break;
                case Setting.ResetAnalysisSettings:
                    if (param is bool)
                        Settings.Default.ResetAnalysisSettings = (bool)param;
                    break;
                case Setting.ResetLicenseEvaluation:
                    if (param is bool)
                        Settings.Default.ResetLicenseEvaluation = (bool)param;
                    break;
                case Setting.ProductWebApiUrl:
                    if (param is string)
                        Settings.Default.ProductWebApiUrl = (string)param;
                    break;
                default:
                    // This is the only path that returns before Save, so an unknown setting writes
                    // nothing.
                    MvvmCross.Mvx.IoCProvider!.Resolve<INotificationService>().ShowNotification(NotificationSeverity.Error, $"Setting {setting} does not exist.", 5);
                    return;
            }

            // Save runs for every recognized setting, including one whose param failed the type
            // check, and it persists all pending in-memory changes, not just this one.
            Settings.Default.Save();
        }
    }
}
