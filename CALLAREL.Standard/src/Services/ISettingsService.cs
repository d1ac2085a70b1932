/*
 * Reads and writes settings by Setting key as untyped objects, singly or as a list, and upgrades
 * stored settings.
 */
namespace CALLAREL.Standard.Services
{
    using System.Collections.Generic;

    using CALLAREL.Standard.Definitions.Enums;

    public interface ISettingsService
    {
        void UpgradeSettings();

        void SetSetting(Setting setting, object param);

        object GetSetting(Setting setting);

        List<object> GetSettings(List<Setting> settings);
    }
}
