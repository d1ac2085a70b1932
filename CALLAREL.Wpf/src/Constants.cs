using System.IO;
using System.Runtime.InteropServices;
using CALLAREL.Standard.Definitions.Constants;

namespace CALLAREL.Wpf
{
    /// <summary>
    /// The start-up values of the WPF host: database connection and versions, log format, FFmpeg
    /// folder, and the probe names the measurement device's events are keyed by.
    /// </summary>
    public static class Constants
    {
        public const string CALLAREL_MAIN_DB_VERSION = ApplicationConstants.DATABASE_VERSION;
        public const string PRODUCT_DATABASE_VERSION = ApplicationConstants.PRODUCT_DATABASE_VERSION;
        public const string PRODUCT_DATABASE_NAME = FileSystemConstants.PRODUCT_DATABASE_FILENAME;

        /// <summary>
        /// Embedded Firebird as in CALLAREL.DB; {0} is the database file.
        /// </summary>
        public static readonly string CONNECTION_STRING = "User=SYSDBA;Password=masterkey;Database={0};ServerType=1;Charset=UTF8;ClientLibrary="
            + (RuntimeInformation.IsOSPlatform(OSPlatform.Windows) ? "fbclient.dll" : "libfbclient.so.2");

        public const string LOG_FILE_OUTPUT_TEMPLATE = "{Timestamp:yyyy-MM-dd HH:mm:ss.fff zzz} [{Level:u3}] {SourceContext}: {Message:lj}{NewLine}{Exception}";

        public static readonly string FFMPEG_DIRECTORY = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, FileSystemConstants.FFMPEG_FOLDERNAME);

        public const string PROBE_CM825 = ApplicationConstants.CM_825_PROBE_ID;
        public const string PROBE_TM300 = ApplicationConstants.TM_300_PROBE_ID;
        public const string PROBE_ST500 = ApplicationConstants.ST_500_PROBE_ID;
        public const string PROBE_PH905 = ApplicationConstants.PH_905_PROBE_ID;
        public const string PROBE_MX18 = ApplicationConstants.MX_18_PROBE_ID;
        public const string PROBE_SM815 = ApplicationConstants.SM_815_PROBE_ID;
        public const string PROBE_CT_MINI = ApplicationConstants.CUTOMETER_DUO_PROBE_ID;
    }
}
