namespace JALDATIX.Licensing.Definitions
{
    /// <summary>
    /// Contains constants
    /// </summary>
    public static class Constants
    {
        /// <summary>
        /// Default license file name
        /// </summary>
        public const string LicenseFileName = "license.lic";
        /// <summary>
        /// Days of software trial
        /// </summary>
        public const int TrialDays = 10;
        /// <summary>
        /// Days of software extended trial
        /// </summary>
        public const int ExtendedTrialDays = 10;
    }
}
