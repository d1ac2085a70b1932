/*
 * Finds managers of the product database by their user id, either loading the match or only
 * testing that one exists; each query starts with BeginNewSession on the shared unit of work.
 */
using JALDATIX.Nhibernate.Repositories;
using JALDATIX.Nhibernate.UnitOfWork;
using NHibernate.Linq;
using CALLAREL.DataModel.Entities;
using CALLAREL.DataModel.Repositories;

namespace CALLAREL.DB.Products.Repositories
{
    public class EManagerRepository : GenericRepository<EManager, Guid>, IManagerRepository
    {
        public EManagerRepository(NhibernateUnitOfWork unitOfWork) : base(unitOfWork)
        {
        }

        public Task<EManager> GetByUserIdAsync(Guid userId)
        {
            BeginNewSession();
            // Null when no manager has the user id; with several, which comes first is not fixed,
            // as no order is set.
            return _unitOfWork.Session.Query<EManager>().FirstOrDefaultAsync(x => x.UserId == userId);
        }

        public Task<bool> ExistsByUserIdAsync(Guid userId)
        {
            BeginNewSession();
            // Asks only for existence, so no manager is loaded.
            return _unitOfWork.Session.Query<EManager>().AnyAsync(x => x.UserId == userId);
        }
    }
}
