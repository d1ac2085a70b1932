/*
 * Queries product sources of the product database by id, user, editor, access code or manager, and
 * tests them for brands or for changes after a given time. Each query calls BeginNewSession first
 * and runs on the shared unit of work's session.
 */
using JALDATIX.Nhibernate.Repositories;
using JALDATIX.Nhibernate.UnitOfWork;
using NHibernate.Linq;
using CALLAREL.DataModel.Entities;
using CALLAREL.DataModel.Repositories;

namespace CALLAREL.DB.Products.Repositories
{
    public class EProductSourceRepository : GenericRepository<EProductSource, Guid>, IProductSourceRepository
    {
        public EProductSourceRepository(NhibernateUnitOfWork unitOfWork) : base(unitOfWork)
        {
        }

        public Task<bool> HasAnyBrandsByIdAsync(Guid id)
        {
            BeginNewSession();
            // False both when no source has the id and when that source has no brands; the brand
            // test runs in the database.
            return _unitOfWork.Session.Query<EProductSource>().AnyAsync(x => x.Id == id && x.Brands.Any());
        }

        public Task<EProductSource> GetByUserIdAsync(Guid userId)
        {
            BeginNewSession();
            return _unitOfWork.Session.Query<EProductSource>().FirstOrDefaultAsync(x => x.UserId == userId);
        }

        public Task<EProductSource> GetByEditorAsync(EEditor editor)
        {
            BeginNewSession();
            // Starts from the editor, because the link is held on EEditor.ProductSource; the cast
            // is needed as that property is typed by interface while the configurator maps it to
            // EProductSource. Null when the editor's id is not stored.
            return _unitOfWork.Session.Query<EEditor>().Where(x => x.Id == editor.Id).Select(x => (EProductSource)x.ProductSource).FirstOrDefaultAsync();
        }

        public Task<EProductSource> GetByAccessCodeAsync(string accessCode)
        {
            BeginNewSession();
            // Exact equality in the database; when several sources share a code, the first row
            // returned is taken, as no order is set.
            return _unitOfWork.Session.Query<EProductSource>().FirstOrDefaultAsync(x => x.AccessCode == accessCode);
        }

        public async Task<IList<EProductSource>> GetAllByManagerAsync(IManager manager)
        {
            BeginNewSession();
            // Only the manager's Id is compared, against the Manager reference the configurator
            // maps to EManager.
            return await _unitOfWork.Session.Query<EProductSource>().Where(x => x.Manager.Id == manager.Id).ToListAsync();
        }

        public Task<bool> HasUpdatesByIdByDateTimeAsync(Guid id, DateTime updateTime)
        {
            BeginNewSession();
            // Strictly later only. Example: updateTime 10:00:00 with LastUpdated 10:00:00 gives
            // false, with 10:00:01 gives true.
            return _unitOfWork.Session.Query<EProductSource>().AnyAsync(x => x.Id == id && x.LastUpdated > updateTime);
        }
    }
}
