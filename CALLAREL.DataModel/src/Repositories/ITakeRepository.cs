/*
 * Takes: save, single, batch and per-session deletion, lookup of the takes for a set of sessions,
 * and retrieval of the latest ROI and image containers for a subject.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using CALLAREL.DataModel.Container;
using CALLAREL.DataModel.Entities;

namespace CALLAREL.DataModel.Repositories
{
    public interface ITakeRepository
    {
        Task<List<ITake>> GetAllAsync();

        Task SaveOrUpdateAsync(ITake take);
        void SaveOrUpdate(ITake take);
        Task DeleteAsync(ITake take);
        Task DeleteMultipleAsync(IEnumerable<ITake> takes);
        Task DeleteBySessionAsync(IEnumerable<ISession> sessions);

        List<ITake> GetTakesFromSessions(IEnumerable<ISession> sessions);
        /// <summary>
        /// The session repository is an argument, so the caller chooses which session store the
        /// query is given.
        /// </summary>
        List<VisiofaceRoiContainer> GetLatestRoisFromSubject(ISubject subject, ISessionRepository sessionRepo);
        List<VisiofaceImageContainer> GetLatestVFImagesFromSubject(ISubject subject,ISessionRepository sessionRepo);
    }
}
