using JALDATIX.Nhibernate.Repositories;
using JALDATIX.Nhibernate.UnitOfWork;
using NHibernate.Linq;
using CALLAREL.DataModel.Entities;
using CALLAREL.DataModel.Repositories;

namespace CALLAREL.DB.Products.Repositories
{
    /// <summary>
    /// The product database's one metadata row, which holds its data version.
    /// </summary>
    public class MetadataRepository : GenericRepository<Metadata, int>, IMetadataRepository
    {
        public MetadataRepository(NhibernateUnitOfWork unitOfWork) : base(unitOfWork)
        {
        }

        public IMetadata GetMetadata()
        {
            BeginNewSession();
            return _unitOfWork.Session.Query<Metadata>().OrderBy(x => x.Id).FirstOrDefault();
        }

        public string GetDataVersion() => GetMetadata()?.VersionNumber;

        public void SaveDatabaseVersion(string version)
        {
            // The row is written once and then only its version changes.
            var metadata = (Metadata)GetMetadata() ?? new Metadata();
            metadata.VersionNumber = version;
            SaveOrUpdate(metadata);
        }
    }
}
