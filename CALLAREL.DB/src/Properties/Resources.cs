using System.Runtime.InteropServices;

namespace CALLAREL.DB.Properties
{
    /// <summary>
    /// The settings of the main database: its connection string, its administrator and the
    /// version of its data that this program expects.
    /// </summary>
    internal static class Resources
    {
        /// <summary>
        /// Connection string of an embedded Firebird database; {0} is the database file.
        /// </summary>
        internal static string StrDb => "User=SYSDBA;Password=masterkey;Database={0};ServerType=1;Charset=UTF8;ClientLibrary="
            + (RuntimeInformation.IsOSPlatform(OSPlatform.Windows) ? "fbclient.dll" : "libfbclient.so.2");

        internal const string StrAdministrator = "Administrator";

        internal const string DBVersion = "1.0.3";
    }
}
