/*
 * Service that exposes only the main database's repository factory.
 */
using CALLAREL.DataModel.Repositories;
using CALLAREL.DataModel.Factories;

namespace CALLAREL.DataModel.Services
{
    public interface IMainDatabaseService
    {
        public IMainRepositoryFactory RepositoryFactory { get; }

    }
}
