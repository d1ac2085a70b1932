using JALDATIX.Nhibernate.UnitOfWork;
using FirebirdSql.Data.FirebirdClient;
using CALLAREL.DB.Products.Configurations;
using CALLAREL.DB.Products.Repositories;

namespace CALLAREL.DB.Products
{
    /// <summary>
    /// Opens the product database, creating the file with its version row when it is missing, and
    /// holds its unit of work.
    /// </summary>
    public abstract class BasePersistence
    {
        protected BasePersistence(string databasePath)
        {
            string connectionString = string.Format(Properties.Resources.StrDb, databasePath);
            bool isNew = !File.Exists(databasePath);
            if (isNew)
                FbConnection.CreateDatabase(connectionString, pageSize: 4096, forcedWrites: true, overwrite: false);
            UnitOfWork = new NhibernateUnitOfWork(new NHibernateConfigurator(connectionString, null));
            // The product database has no bootstrap: the version check at start needs this row.
            if (isNew)
                new MetadataRepository(UnitOfWork).SaveDatabaseVersion(Properties.Resources.DBVersion);
        }

        public NhibernateUnitOfWork UnitOfWork { get; }
    }
}
