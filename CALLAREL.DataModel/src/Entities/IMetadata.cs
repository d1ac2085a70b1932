using JALDATIX.Application.Domain;

namespace CALLAREL.DataModel.Entities
{
    /// <summary>
    /// Represents the headless repository of a metadata entity.
    /// </summary>
    public interface IMetadata : IEntity<int>
    {
        /// <summary>
        /// Gets or sets the version number of the base data.
        /// </summary>
        string VersionNumber { get; set; }
    }
}
