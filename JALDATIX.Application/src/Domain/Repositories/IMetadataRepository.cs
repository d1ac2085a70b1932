namespace JALDATIX.Application.Domain.Repositories
{
    /// <summary>
    /// Reads and writes the version of the database.
    /// </summary>
    public interface IMetadataRepository
    {
        string GetDataVersion();
        void SaveDatabaseVersion(string version);
    }
}
