namespace CALLAREL.Standard.Definitions.Constants
{
    /// <summary>
    /// Files in the variant settings folder whose settings replace the built-in defaults.
    /// </summary>
    public static class DefaultSettingsFilenames
    {
        public const string Concern = "ConcernSettings.json";
        public const string Device = "DeviceSettings.json";
        public const string Product = "ProductSettings.json";

        /// <summary>
        /// A layout archive as the layout export writes it.
        /// </summary>
        public const string Layout = "LayoutSettings.zip";
    }
}
