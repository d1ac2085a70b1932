/*
 * Service that exposes only the product database's repository factory, through which its
 * repositories are reached.
 */
using CALLAREL.DataModel.Factories;
using CALLAREL.DataModel.Repositories;

namespace CALLAREL.DataModel.Services
{
    public interface IProductDatabaseService
    {
        public IProductRepositoryFactory RepositoryFactory { get; }
    }
}
