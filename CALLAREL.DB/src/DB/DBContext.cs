using JALDATIX.Nhibernate.Configurations;
using JALDATIX.Nhibernate.UnitOfWork;
using FirebirdSql.Data.FirebirdClient;
using CALLAREL.DataModel.Factories;
using CALLAREL.DataModel.Repositories;
using CALLAREL.DataModel.Services;
using CALLAREL.DB.Configurations;
using CALLAREL.DB.Repositories;

namespace CALLAREL.DB
{
    /// <summary>
    /// Provides the database context and necessary tools to get and save data from/to the database
    /// </summary>
    public class DBContext : BasePersistence, IMainDatabaseService

    {
        private IMainRepositoryFactory _repositoryFactory;

        /// <summary>
        /// There is no setter, so the factory stays the same for the lifetime of the context.
        /// </summary>
        public IMainRepositoryFactory RepositoryFactory
        {
            get { return _repositoryFactory; }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="databasePath">The path to the database. Must be a valid path or it will throw an exception</param>
        /// <exception cref="Exception">May throw</exception>
        public DBContext(string databasePath) : base(databasePath)
        {
            try
            {
                // The base constructor has already run, so UnitOfWork is set here; any exception
                // from it or from the factory reaches the caller.
                _repositoryFactory = new RepositoryFactory(this.UnitOfWork);
            }
            catch (Exception)
            {

                throw;
            }

        }
    }
}
