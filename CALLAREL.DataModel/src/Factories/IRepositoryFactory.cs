using CALLAREL.DataModel.Repositories;

namespace CALLAREL.DataModel.Factories
{
    /// <summary>
    /// What the factories of both databases provide.
    /// </summary>
    public interface IRepositoryFactory
    {
        IMetadataRepository MetadataRepository { get; }
    }
}
