/*
 * Checks how ArgumentHelper.AppArgumentsToLicenseConfig turns a flat list of "/name value" pairs
 * into a licence configuration. Every given value should be carried over and anything left out
 * should get its default. A bare flag should give no configuration at all, and a culture name that
 * cannot be resolved should throw.
 */
using System.Globalization;
using JALDATIX.Licensing.Helpers;
using Xunit;

namespace JALDATIX.Licensing.Tests
{
    public class ArgumentHelperTests
    {
        [Fact]
        public void AllArguments_LandInTheConfiguration()
        {
            // Both "True" and "TRUE" are expected to read as true, so flag values are taken
            // without regard to case.
            var config = ArgumentHelper.AppArgumentsToLicenseConfig(new[] { "/forceDialog", "True", "/resetEvaluation", "TRUE", "/appName", "Skin",
                "/licenseDirectory", "lic", "/logDirectory", "log", "/authParameters", "params", "/authPassword", "secret", "/culture", "de-DE" });

            Assert.True(config.ForceDialog);
            Assert.True(config.ResetEvaluation);
            Assert.Equal("Skin", config.ApplicationName);
            Assert.Equal("lic", config.LicenseDirectory);
            Assert.Equal("log", config.LogDirectory);
            Assert.Equal("params", config.AuthenticationParameterString);
            Assert.Equal("secret", config.AuthenticationPassword);
            Assert.Equal("de-DE", config.Culture.Name);
            Assert.True(config.ContainsCriticalInfo);
        }

        [Fact]
        public void MissingCriticalArguments_AreReportedAndTheRestDefaults()
        {
            // The trailing /authPassword has no value after it, and "yes" is expected to leave
            // ForceDialog false rather than count as true.
            var config = ArgumentHelper.AppArgumentsToLicenseConfig(new[] { "/licenseDirectory", "lic", "/forceDialog", "yes", "/authParameters", "params", "/authPassword" });

            Assert.Null(config.AuthenticationPassword);
            Assert.False(config.ContainsCriticalInfo);
            Assert.False(config.ForceDialog);
            Assert.Equal("JALDATIX", config.ApplicationName);
            Assert.Equal("en-GB", config.Culture.Name);
            // A list of just /forceDialog, with neither its value nor any other argument, is
            // expected to give null instead of a configuration.
            Assert.Null(ArgumentHelper.AppArgumentsToLicenseConfig(new[] { "/forceDialog" }));
        }

        [Fact]
        public void UnknownCulture_Throws()
        {
            Assert.Throws<CultureNotFoundException>(() => ArgumentHelper.AppArgumentsToLicenseConfig(new[] { "/licenseDirectory", "lic", "/culture", "xx-Nowhere" }));
        }
    }
}
