using System;
using JALDATIX.Application.Domain;

namespace CALLAREL.DataModel.Entities
{
    /// <summary>
    /// Represents the headless repository of a product source manager entity.
    /// </summary>
    public interface IManager : IEntity<Guid>
    {
        /// <summary>
        /// Gets the name of this manager.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Gets the unique identifier of the user who owns this manager.
        /// </summary>
        Guid UserId { get; }
    }
}
