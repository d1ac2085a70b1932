using System.Runtime.InteropServices;

namespace CALLAREL.DB.Products.Properties
{
    /// <summary>
    /// The settings of the product database: its connection string and the version of its data
    /// that this program expects.
    /// </summary>
    internal static class Resources
    {
        /// <summary>
        /// Connection string of an embedded Firebird database; {0} is the database file.
        /// </summary>
        internal static string StrDb => "User=SYSDBA;Password=masterkey;Database={0};ServerType=1;Charset=UTF8;ClientLibrary="
            + (RuntimeInformation.IsOSPlatform(OSPlatform.Windows) ? "fbclient.dll" : "libfbclient.so.2");

        /// <summary>
        /// The program's PRODUCT_DATABASE_VERSION, stamped into a new database.
        /// </summary>
        internal const string DBVersion = "1.0.0";
    }
}
