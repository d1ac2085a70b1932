/*
 * Carries the target database version, the database file path and the backup file path as one
 * value; the properties can be set only through the constructor.
 */
namespace JALDATIX.Nhibernate.Helpers
{
    public struct CheckDbOptions
    {
        public string CompatibleDbVersion { get; private set; }

        public string DatabaseFilepath { get; private set; }

        public string BackupFilepath { get; private set; }

        public CheckDbOptions(string compatibleDbVersion, string databaseFilepath, string backupFilepath)
        {
            CompatibleDbVersion = compatibleDbVersion;
            DatabaseFilepath = databaseFilepath;
            BackupFilepath = backupFilepath;
        }
    }
}
