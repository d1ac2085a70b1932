using JALDATIX.Nhibernate.UnitOfWork;
using JALDATIX.Nhibernate.Repositories;
using NHibernate.Linq;
using CALLAREL.DataModel.Entities;
using CALLAREL.DataModel.Repositories;

namespace CALLAREL.DB.Repositories
{
    /// <summary>
    /// Repository for ESubject
    /// </summary>
    public class ESubjectRepository : GenericRepository<ESubject, int>, ISubjectRepository
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="unitOfWork"></param>
        public ESubjectRepository(NhibernateUnitOfWork unitOfWork) : base(unitOfWork)
        {
        }

        /// <summary>
        /// Customized SaveOrUpdate to be able to perform a change of UniqueName cloumn
        /// </summary>
        /// <param name="subject"></param>
        /// <exception cref="Exception"></exception>
        public override void SaveOrUpdate(ESubject subject)
        {
            // A subject without a UniqueName gets one before it is saved; a non-empty UniqueName
            // is kept as it is.
            if (string.IsNullOrEmpty(subject.UniqueName))
            {
                subject.ChangeUniqueName();
            }

            base.SaveOrUpdate(subject);
        }

        /// <summary>
        /// Customized SaveOrUpdateAsync to be able to perform a change of UniqueName cloumn
        /// </summary>
        /// <param name="subject"></param>
        /// <exception cref="Exception"></exception>
        public override async Task SaveOrUpdateAsync(ESubject subject)
        {
            // The same UniqueName rule applies as in SaveOrUpdate.
            if (string.IsNullOrEmpty(subject.UniqueName))
            {
                subject.ChangeUniqueName();
            }

            await base.SaveOrUpdateAsync(subject);
        }

        public Task SaveOrUpdateMultipleAsync(IEnumerable<ESubject> subjects)
        {
            // This runs on a thread-pool thread and calls the override above, so each subject gets
            // the UniqueName rule; subjects are saved in order, one at a time.
            return Task.Run(() =>
            {
                foreach (var subject in subjects)
                {
                    SaveOrUpdate(subject);
                }
            });
        }

        public Task<bool> IsAnyAvailableAsync()
        {
            // This wraps the synchronous check in Task.Run instead of running an async query.
            return Task.Run(() => IsAnyAvailable());
        }

        public bool IsAnyAvailable()
        {
            // A fresh session is used for the query; Any() returns false when the table is empty.
            base.BeginNewSession();
            return base._unitOfWork.Session.Query<ESubject>().Any();
        }
    }
}
