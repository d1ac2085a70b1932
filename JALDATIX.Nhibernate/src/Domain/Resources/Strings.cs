namespace JALDATIX.Nhibernate.Domain.Resources
{
    /// <summary>
    /// Messages of the database version check in DatabaseHelper.
    /// </summary>
    internal static class Strings
    {
        internal const string ErrorDatabase = "No version is stored in the database.";

        internal const string SoftwareVersionOld = "The database comes from a newer version of the software. Please update the software.";

        // ErrorCheckVersion + stored version + And + supported version + ErrorMessageEnd
        internal const string ErrorCheckVersion = "The database version ";

        internal const string And = " does not match the supported version ";

        internal const string ErrorMessageEnd = ".";
    }
}
