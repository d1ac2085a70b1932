using JALDATIX.Application.Domain;
using CALLAREL.DataModel.Definitions.Enums;
using CALLAREL.DataModel.Serializables;
using System;
using System.Collections.Generic;

namespace CALLAREL.DataModel.Entities
{
    /// <summary>
    /// Represents the headless repository of a product source entity.
    /// </summary>
    public interface IProductSource : IEntity<Guid>
    {
        /// <summary>
        /// Gets the name of this product source.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Gets the unique identifier of the user who owns this product source.
        /// </summary>
        Guid UserId { get; }

        /// <summary>
        /// Gets the login name to a product source.
        /// </summary>
        string UserLogin { get; }

        /// <summary>
        /// Gets the password of the user owning the product source.
        /// </summary>
        string UserPassword { get; }

        /// <summary>
        /// Gets the access code for data import and export.
        /// </summary>
        string AccessCode { get; }

        /// <summary>
        /// Gets the manager of this product source.
        /// </summary>
        IManager Manager { get; }

        /// <summary>
        /// Gets or sets the brand repositories of this product source.
        /// </summary>
        IList<EBrandBase> Brands { get; set; }

        /// <summary>
        /// Gets the date and time when this product source was imported or last updated.
        /// </summary>
        DateTime LastUpdated { get; }

        /// <summary>
        /// Gets or sets all the <see cref="CALLARELDeviceType"/>s that are relevant for
        /// product usage configuration by the customers of this product source.
        /// </summary>
        List<CALLARELDeviceType> UsedDevices { get; set; }
    }
}
