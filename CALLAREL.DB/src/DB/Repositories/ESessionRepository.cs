/*
 * Adapts the generic NHibernate repository for ESession to ISessionRepository, which works with
 * ISession values. Reads wrap their results in new List<ISession> copies, and writes cast each
 * ISession to ESession before passing it to the base repository. Both subject queries begin a new
 * session on the shared unit of work, then join each session to its Customer and keep those whose
 * Customer Id equals the subject's Id.
 */
using JALDATIX.Nhibernate.UnitOfWork;
using JALDATIX.Nhibernate.Repositories;
using NHibernate.Linq;
using CALLAREL.DataModel.Entities;
using CALLAREL.DataModel.Repositories;
using CALLAREL.DataModel.Definitions.Enums;

namespace CALLAREL.DB.Repositories
{
    /// <summary>
    /// Repository for ESession
    /// </summary>
    public class ESessionRepository : GenericRepository<ESession, int>, ISessionRepository
    {
        public ESessionRepository(NhibernateUnitOfWork unitOfWork) : base(unitOfWork)
        {
        }

        async Task<List<ISession>> ISessionRepository.GetAllAsync()
        {
            var sessions = await GetAllAsync();
            return new List<ISession>(sessions);
        }

        List<ISession> ISessionRepository.GetAll()
        {
            var sessions = GetAll();
            return new List<ISession>(sessions);
        }


        public async Task SaveOrUpdateAsync(ISession session)
        {
            // The as cast yields null for an ISession that is not an ESession, and that null is
            // what reaches the base call.
            var eSession = session as ESession;
            await base.SaveOrUpdateAsync(eSession);
        }

        public void SaveOrUpdate(ISession session)
        {
            var eSession = session as ESession;
            base.SaveOrUpdate(eSession);
        }

        public async Task DeleteAsync(ISession session)
        {
            var eSession = session as ESession;
            await base.DeleteAsync(eSession);
        }

        public Task DeleteMultipleAsync(IEnumerable<ISession> sessions)
        {
            // The deletes run one by one on a thread-pool thread, and the returned task completes
            // once the last one is done.
            return Task.Run(() =>
            {
                foreach (var session in sessions)
                {
                    // A direct cast is used here, so an item that is not an ESession throws inside
                    // the task after the earlier items were already deleted.
                    var eSession = (ESession)session;
                    Delete(eSession);
                }
            });
        }

        public List<ISession> GetSessionsFromSubject(ISubject eSubject)
        {        
            base.BeginNewSession();
            var query = _unitOfWork.Session.QueryOver<ESession>().Inner
                .JoinQueryOver(x => x.Customer)
                .Where(x => x.Id == eSubject.Id).List<ESession>();
            return new List<ISession>(query);
        }

        public List<ISession> GetSessionsFromSubjectByAnalysisType(ISubject eSubject, AnalysisType analysisType)
        {

            base.BeginNewSession();
            var query = _unitOfWork.Session.QueryOver<ESession>().Inner
                .JoinQueryOver(x => x.Customer)
                .Where(x => x.Id == eSubject.Id).List<ESession>().Where(d => d.AnalysisType == analysisType);
            return new List<ISession>(query);
        }
    }
}
