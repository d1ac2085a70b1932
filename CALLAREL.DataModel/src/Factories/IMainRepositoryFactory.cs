using CALLAREL.DataModel.Repositories;

namespace CALLAREL.DataModel.Factories
{
    /// <summary>
    /// Represents a factory providing the main repositories.
    /// </summary>
    public interface IMainRepositoryFactory : IRepositoryFactory
    {
        /// <summary>
        /// Each repository is read-only from the factory's view; callers get the instance through
        /// these properties and do not replace it.
        /// </summary>
        ISessionRepository SessionRepository { get; }
        IMetadataRepository MetadataRepository { get; }
        ISubjectRepository SubjectRepository { get; }
        ITakeRepository TakeRepository { get; }
    }
}
