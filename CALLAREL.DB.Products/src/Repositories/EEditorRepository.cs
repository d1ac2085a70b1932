/*
 * Looks up editors of the product database by the user they belong to or by their product source,
 * beside the saving and deleting inherited from GenericRepository. Each query first calls
 * BeginNewSession and then runs as LINQ on _unitOfWork.Session of the unit of work given at
 * construction, which RepositoryFactory shares with the other product repositories.
 */
using JALDATIX.Nhibernate.Repositories;
using JALDATIX.Nhibernate.UnitOfWork;
using NHibernate.Linq;
using CALLAREL.DataModel.Entities;
using CALLAREL.DataModel.Repositories;

namespace CALLAREL.DB.Products.Repositories
{
    public class EEditorRepository : GenericRepository<EEditor, Guid>, IEditorRepository
    {
        public EEditorRepository(NhibernateUnitOfWork unitOfWork) : base(unitOfWork)
        {
        }

        public Task<EEditor> GetByUserIdAsync(Guid userId)
        {
            BeginNewSession();
            // Null when no editor has the user id; if several had it, the first row returned is
            // taken, as the query sets no order.
            return _unitOfWork.Session.Query<EEditor>().FirstOrDefaultAsync(x => x.UserId == userId);
        }

        public async Task<IList<EEditor>> GetAllByProductSourceAsync(EProductSource productSource)
        {
            BeginNewSession();
            // Only the Id of the given source is compared, so any instance carrying that id gives
            // the same result.
            return await _unitOfWork.Session.Query<EEditor>().Where(x => x.ProductSource.Id == productSource.Id).ToListAsync();
        }

        public Task<bool> HasAnyEditorByProductSource(EProductSource productSource)
        {
            BeginNewSession();
            // True when at least one editor points at the source; only existence is asked, no
            // editor is loaded.
            return _unitOfWork.Session.Query<EEditor>().AnyAsync(x => x.ProductSource.Id == productSource.Id);
        }
    }
}
