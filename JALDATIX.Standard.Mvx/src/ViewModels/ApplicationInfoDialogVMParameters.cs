namespace JALDATIX.Standard.Mvx.ViewModels
{
    public class ApplicationInfoDialogVMParameters
    {
        public string ApplicationName { get; set; }
        public string ApplicationVersion { get; set; }
        public string DatabaseVersion { get; set; }
        public string CopyrightYearOrRange { get; set; }
        public string DataBaseLocalizedLabel { get; set; }
        public string CheckForUpdatesLocalizedLabel { get; set; }
        public string ServiceInYourCountryLocalizedLabel { get; set; }
        public string GetHelpOnlineLocalizedLabel { get; set; }
        public string SystemInformationLocalizedLabel { get; set; }
        /// <summary>
        /// Both driver labels are kept as given; nothing here fills in any placeholders.
        /// </summary>
        public string DriverNotFoundLocalizedFormatLabel { get; set; }
        public string DriverLocalizedFormatLabel { get; set; }

        public bool ShowCameraDriver { get; set; }

        /// <summary>
        /// The nine leading arguments are all strings passed by position, so swapping two of them
        /// still compiles but shows the wrong text.
        /// </summary>
        public ApplicationInfoDialogVMParameters(
            string appName,
            string copyrightYearOrRange,
            string databaseLocalizedLabel,
            string checkForUpdatesLocalizedLabel,
            string serviceInYourCountryLocalizedLabel,
            string getHelpOnlineLocalizedLabel,
            string systemInformationLocalizedLabel,
            string driverNotFoundLocalizedFormatLabel,
            string driverLocalizedFormatLabel,
            string appVersion = null,
            string databaseVersion = null,
            bool showCameraDriver = false)
        {
            ApplicationName = appName;
            ApplicationVersion = appVersion;
            DatabaseVersion = databaseVersion;
            CopyrightYearOrRange = copyrightYearOrRange;
            DataBaseLocalizedLabel = databaseLocalizedLabel;
            CheckForUpdatesLocalizedLabel = checkForUpdatesLocalizedLabel;
            ServiceInYourCountryLocalizedLabel = serviceInYourCountryLocalizedLabel;
            GetHelpOnlineLocalizedLabel = getHelpOnlineLocalizedLabel;
            SystemInformationLocalizedLabel = systemInformationLocalizedLabel;
            // The driver labels are assigned in the reverse order of their parameters, but each
            // still lands in its matching property.
            DriverLocalizedFormatLabel = driverLocalizedFormatLabel;
            DriverNotFoundLocalizedFormatLabel = driverNotFoundLocalizedFormatLabel;
            ShowCameraDriver = showCameraDriver; 
        }
    }
}
