using JALDATIX.Nhibernate.UnitOfWork;
using JALDATIX.Nhibernate.Repositories;
using CALLAREL.DataModel.Entities;
using CALLAREL.DataModel.Repositories;

namespace CALLAREL.DB.Repositories
{
    /// <summary>
    /// Repository for the one Metadata row, which holds the version of the database's data.
    /// </summary>
    public class MetadataRepository : GenericRepository<Metadata, int>, IMetadataRepository
    {
        public MetadataRepository(NhibernateUnitOfWork unitOfWork) : base(unitOfWork)
        {
        }

        public IMetadata GetMetadata() => GetAll().FirstOrDefault();

        public string GetDataVersion() => GetMetadata()?.VersionNumber;

        /// <summary>
        /// Writes the version into the existing row, or into a new one when there is none.
        /// </summary>
        public void SaveDatabaseVersion(string version)
        {
            var metadata = (Metadata)GetMetadata() ?? new Metadata();
            metadata.VersionNumber = version;
            SaveOrUpdate(metadata);
        }
    }
}
