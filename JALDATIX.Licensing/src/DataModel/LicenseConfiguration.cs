/*
 * Holds the settings parsed from the command line. Every value is set once by the constructor, and
 * only ContainsCriticalInfo is derived from them.
 */
using System;
using System.Globalization;

namespace JALDATIX.Licensing.DataModel
{
    class LicenseConfiguration
    {
        public bool ForceDialog { get; private set; }
        public bool ResetEvaluation { get; private set; }
        public String ApplicationName { get; private set; }
        public String LicenseDirectory { get; private set; }
        public String LogDirectory { get; private set; }
        public String AuthenticationParameterString { get; private set; }
        public String AuthenticationPassword { get; private set; }
        public CultureInfo Culture { get; private set; }

        public bool ContainsCriticalInfo
        {
            get
            {
                // Only null counts as missing, so empty strings pass this check. LogDirectory is
                // not part of it.
                return LicenseDirectory != null && AuthenticationParameterString != null && AuthenticationPassword != null;
            }
        }

        public LicenseConfiguration(bool forceDialog, String licenseDirectory, String logDirectory, String authenticationParameterString, String authenticationPassword, String applicationName = null, CultureInfo culture = null, bool resetEvaluation = false)
        {
            ForceDialog = forceDialog;
            LicenseDirectory = licenseDirectory;
            LogDirectory = logDirectory;
            AuthenticationParameterString = authenticationParameterString;
            AuthenticationPassword = authenticationPassword;

            // The app name and culture fall back to defaults when null, so callers never need to
            // check them. For example, omitting /culture gives en-GB.
            ApplicationName = applicationName ?? "JALDATIX";
            Culture = culture ?? new CultureInfo("en-GB");
            ResetEvaluation = resetEvaluation;
        }
    }
}
