using CALLAREL.Standard.Definitions.Constants;

namespace CALLAREL.Standard
{
    /// <summary>
    /// Small texts of the device and product screens.
    /// </summary>
    public static class Constants
    {
        public const string BLANK = " ";

        /// <summary>
        /// The file dialog pattern that shows every file.
        /// </summary>
        public const string FILEFILTER_ALL = "*.*";

        /// <summary>
        /// The kind of file the device settings are exported to.
        /// </summary>
        public const string FILEFILTER_GENERALVIEWCONFIGURATION = "JSON";

        /// <summary>
        /// Reported with the probes found on the multi-probe adapter.
        /// </summary>
        public const string Device_ConnectMpaDevice = "The probes of the multi-probe adapter are connected.";

        /// <summary>
        /// Begins the brand name of products the user enters himself.
        /// </summary>
        public const string CUSTOM_PRODUCT_SUFFIX = ApplicationConstants.APPLICATION_NAME_SHORT;
    }
}
