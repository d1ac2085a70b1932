/*
 * Builds the product database context on the base persistence layer for a database path, and
 * exposes a repository factory created from the base class's unit of work.
 */
using CALLAREL.DB.Products.Configurations;
using CALLAREL.DB.Products.Repositories;
using CALLAREL.DataModel.Factories;
using CALLAREL.DataModel.Services;

namespace CALLAREL.DB.Products
{
    public class DBContext : BasePersistence, IProductDatabaseService
    {
        private IProductRepositoryFactory _repositoryFactory;

        public DBContext(string databasePath) : base(databasePath)
        {
            try
            {
                _repositoryFactory = new RepositoryFactory(UnitOfWork);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// The factory is assigned only in the constructor, so every call returns the same
        /// instance.
        /// </summary>
        public IProductRepositoryFactory RepositoryFactory => _repositoryFactory;
    }
}
