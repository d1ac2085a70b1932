using System;
using System.IO;
using CALLAREL.Standard.Definitions.Constants;
using CALLAREL.Standard.Definitions.Enums;
using CALLAREL.Wpf.Properties;
using CALLAREL.Wpf.Services;
using Xunit;

namespace CALLAREL.Wpf.Tests
{
    public class SettingsServiceTests
    {
        [Fact]
        public void Setting_IsStoredUpgradedAndReadBack()
        {
            // Mono keeps the user settings under XDG_DATA_HOME: a temp folder, not the user's own.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString()));
            var service = new SettingsService();
            Settings.Default.SettingsVersion = "1.0.0.1";

            // An older stamp upgrades the store and stamps it with the program's version.
            service.UpgradeSettings();
            Assert.Equal(ApplicationConstants.APPLICATION_VERSION, Settings.Default.SettingsVersion);

            service.SetSetting(Setting.OptimalPixelclock, 42);
            // A value of the wrong type leaves the setting as it was.
            service.SetSetting(Setting.OptimalPixelclock, "43");
            Settings.Default.Reload();
            Assert.Equal(42, service.GetSetting(Setting.OptimalPixelclock));
        }
    }
}
