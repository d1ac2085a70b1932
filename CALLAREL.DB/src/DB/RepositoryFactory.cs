/*
 * Builds the session, metadata, subject and take repositories of the main database once, all on
 * the same NhibernateUnitOfWork, and exposes them by interface.
 */
using JALDATIX.Nhibernate.UnitOfWork;
using CALLAREL.DataModel.Factories;
using CALLAREL.DataModel.Repositories;
using CALLAREL.DB.Repositories;

namespace CALLAREL.DB
{
    /// <summary>
    /// The repositories of the main database, all on one unit of work.
    /// </summary>
    public class RepositoryFactory : IMainRepositoryFactory
    {
        public RepositoryFactory(NhibernateUnitOfWork unitOfWork)
        {
            SessionRepository = new ESessionRepository(unitOfWork);
            MetadataRepository = new MetadataRepository(unitOfWork);
            SubjectRepository = new ESubjectRepository(unitOfWork);
            // ETakeRepository's subject queries take an ISessionRepository argument;
            // SessionRepository from this factory shares the unit of work with it.
            TakeRepository = new ETakeRepository(unitOfWork);
        }

        public ISessionRepository SessionRepository { get; }
        public IMetadataRepository MetadataRepository { get; }
        public ISubjectRepository SubjectRepository { get; }
        public ITakeRepository TakeRepository { get; }
    }
}
