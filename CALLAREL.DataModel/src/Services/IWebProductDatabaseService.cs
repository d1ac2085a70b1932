/*
 * Service that exposes only the web product database's repository factory, the entry point to its
 * web brand and product repositories.
 */
using CALLAREL.DataModel.Entities;
using CALLAREL.DataModel.Factories;
using CALLAREL.DataModel.Repositories;

namespace CALLAREL.DataModel.Services
{
    public interface IWebProductDatabaseService
    {
        public IWebProductRepositoryFactory RepositoryFactory { get; }
    }
}
