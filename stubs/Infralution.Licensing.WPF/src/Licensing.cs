// Stand-in for Infralution.Licensing.WPF: a provider that accepts no licence key and a trial that counts real days from its first use.
using System;
using System.Globalization;
using System.IO;

namespace Infralution.Licensing.WPF
{
    public class AuthenticatedLicense
    {
        public string ProductInfo { get; }
    }

    public class AuthenticatedLicenseProvider
    {
        /// <summary> Folder of the last licence file; the evaluation monitor keeps the first use there. </summary>
        internal static string LicenseDirectory;

        public AuthenticatedLicenseProvider(string authenticationParameters, string licenseFile)
        {
            LicenseDirectory = Path.GetDirectoryName(Path.GetFullPath(licenseFile));
        }

        /// <summary> Every key is refused, so no licence is ever read or valid. </summary>
        public AuthenticatedLicense GetLicense() => null;

        public bool IsValid(AuthenticatedLicense license) => false;
    }

    /// <summary> Keeps the date of first use in a file beside the licence instead of the registry. </summary>
    public class RegistryEvaluationMonitor
    {
        private const string DateFormat = "yyyy-MM-dd";
        private readonly string file = Path.Combine(AuthenticatedLicenseProvider.LicenseDirectory, "evaluation.dat");

        public RegistryEvaluationMonitor(string password)
        {
            if (!File.Exists(file))
                File.WriteAllText(file, DateTime.Today.ToString(DateFormat, CultureInfo.InvariantCulture));
        }

        public DateTime FirstUseDate => DateTime.ParseExact(File.ReadAllText(file).Trim(), DateFormat, CultureInfo.InvariantCulture);

        public int DaysInUse => (DateTime.Today - FirstUseDate).Days;

        /// <summary> Expired once the days are used up, or when the clock is before the first use. </summary>
        public bool IsExpired(int trialDays) => DaysInUse < 0 || DaysInUse >= trialDays;

        /// <summary> The first use is kept: a reset does not restart the trial. </summary>
        public void Reset(bool resetUsageOnly) { }
    }
}
