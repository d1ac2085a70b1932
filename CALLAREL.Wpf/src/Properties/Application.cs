using CALLAREL.Standard.Definitions.Constants;

namespace CALLAREL.Wpf.Properties
{
    /// <summary>
    /// The program's version, as the settings are stamped with it.
    /// </summary>
    internal static class Application
    {
        public static string GetVersion() => ApplicationConstants.APPLICATION_VERSION;
    }
}
