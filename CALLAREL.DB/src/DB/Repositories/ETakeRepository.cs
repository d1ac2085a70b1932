/*
 * Reads and writes takes of the main database through ETakeBase, the shared base of every take
 * kind, while the interface it serves takes and returns ITake. Interface members cast ITake to
 * ETakeBase before calling GenericRepository, and the subject queries load all takes of a
 * subject's sessions, then pick the newest per capture angle in memory.
 */
using JALDATIX.Nhibernate.UnitOfWork;
using JALDATIX.Nhibernate.Repositories;
using NHibernate.Linq;
using CALLAREL.DataModel.Container;
using CALLAREL.DataModel.Entities;
using CALLAREL.DataModel.Repositories;
using CALLAREL.DataModel.Serializables.MeasurePoint;

namespace CALLAREL.DB.Repositories
{
    /// <summary>
    /// Repository for the takes of every kind, which share one table.
    /// </summary>
    public class ETakeRepository : GenericRepository<ETakeBase, int>, ITakeRepository
    {
        public ETakeRepository(NhibernateUnitOfWork unitOfWork) : base(unitOfWork)
        {
        }

        /// <summary>
        /// Copies the base result into a List&lt;ITake&gt;, since a list of ETakeBase cannot be
        /// returned as a list of the interface.
        /// </summary>
        async Task<List<ITake>> ITakeRepository.GetAllAsync() => new List<ITake>(await GetAllAsync());

        /// <summary>
        /// An ITake that is not an ETakeBase throws InvalidCastException here; the same holds for
        /// the other casts below.
        /// </summary>
        public Task SaveOrUpdateAsync(ITake take) => base.SaveOrUpdateAsync((ETakeBase)take);

        public void SaveOrUpdate(ITake take) => base.SaveOrUpdate((ETakeBase)take);

        public Task DeleteAsync(ITake take) => base.DeleteAsync((ETakeBase)take);

        /// <summary>
        /// Runs the synchronous Delete for each take on the thread pool; the sequence is enumerated
        /// inside that task, and a failing delete stops the rest, the returned task ending with its
        /// exception.
        /// </summary>
        public Task DeleteMultipleAsync(IEnumerable<ITake> takes) => Task.Run(() =>
        {
            foreach (var take in takes)
                Delete((ETakeBase)take);
        });

        /// <summary>
        /// The takes are queried right away, before the deletion task starts, so the set deleted is
        /// the one stored at call time.
        /// </summary>
        public Task DeleteBySessionAsync(IEnumerable<ISession> sessions) => DeleteMultipleAsync(GetTakesFromSessions(sessions));

        public List<ITake> GetTakesFromSessions(IEnumerable<ISession> sessions)
        {
            // Session ids are collected into a list so the Contains below becomes an IN over ids.
            var ids = sessions.Select(session => session.Id).ToList();
            BeginNewSession();
            // The cast to ESession matches the configurator, which maps a take's Session reference
            // to ESession; the query result is copied into a List<ITake>.
            return new List<ITake>(_unitOfWork.Session.Query<ETakeBase>().Where(take => ids.Contains(((ESession)take.Session).Id)).ToList());
        }

        /// <summary>
        /// The regions of the newest face-camera take of each angle among the subject's sessions.
        /// </summary>
        public List<VisiofaceRoiContainer> GetLatestRoisFromSubject(ISubject subject, ISessionRepository sessionRepo) =>
            LatestVisiofaceTakes(subject, sessionRepo)
                .Select(take => new VisiofaceRoiContainer(take.CaptureAngle, take.MeasurePoints.OfType<IVisiofaceMeasurePoint>().SelectMany(point => point.ROIs)))
                .ToList();

        /// <summary>
        /// The image of the newest magnify take of each angle among the subject's sessions.
        /// </summary>
        public List<VisiofaceImageContainer> GetLatestVFImagesFromSubject(ISubject subject, ISessionRepository sessionRepo) =>
            GetTakesFromSessions(sessionRepo.GetSessionsFromSubject(subject)).OfType<VFMagnifyETake>()
                .GroupBy(take => take.CaptureAngle)
                .Select(group => group.OrderBy(take => take.CreationTime).Last())
                .Select(take => new VisiofaceImageContainer(take.CaptureAngle, take.RawImagePath))
                .ToList();

        /// <summary>
        /// Filters in memory to analysis takes, groups them by CaptureAngle and keeps per angle the
        /// last after sorting by CreationTime, the newest; OrderBy is stable, so with equal times
        /// the one loaded later wins. Example: Front takes at 9:00 and 10:00 and a Left take at
        /// 9:30 give the 10:00 Front and the 9:30 Left take.
        /// </summary>
        private IEnumerable<VFAnalysisETakeBase> LatestVisiofaceTakes(ISubject subject, ISessionRepository sessionRepo) =>
            GetTakesFromSessions(sessionRepo.GetSessionsFromSubject(subject)).OfType<VFAnalysisETakeBase>()
                .GroupBy(take => take.CaptureAngle)
                .Select(group => group.OrderBy(take => take.CreationTime).Last());
    }
}
