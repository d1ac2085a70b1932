using JALDATIX.Nhibernate.UnitOfWork;
using FirebirdSql.Data.FirebirdClient;
using CALLAREL.DB.Configurations;

namespace CALLAREL.DB
{
    /// <summary>
    /// Opens the main database, creating the file when it is missing, and holds its unit of work.
    /// </summary>
    public abstract class BasePersistence
    {
        protected BasePersistence(string databasePath)
        {
            string connectionString = string.Format(Properties.Resources.StrDb, databasePath);
            if (!File.Exists(databasePath))
                FbConnection.CreateDatabase(connectionString, pageSize: 4096, forcedWrites: true, overwrite: false);
            UnitOfWork = new NhibernateUnitOfWork(new NHibernateConfigurator(connectionString, null));
        }

        public NhibernateUnitOfWork UnitOfWork { get; }
    }
}
