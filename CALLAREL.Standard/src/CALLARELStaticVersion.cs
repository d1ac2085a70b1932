using CALLAREL.Standard.Definitions.Constants;

namespace CALLAREL.Standard
{
    /// <summary>
    /// The program's version as sent with exported data.
    /// </summary>
    public static class CALLARELStaticVersion
    {
        public const string Version = ApplicationConstants.APPLICATION_VERSION;
    }
}
