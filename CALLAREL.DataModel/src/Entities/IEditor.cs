using System;
using System.Collections.Generic;
using JALDATIX.Application.Domain;
using CALLAREL.DataModel.Serializables;

namespace CALLAREL.DataModel.Entities
{

    /// <summary>
    /// Represents the headless repository of a product source editor entity.
    /// </summary>
    public interface IEditor : IEntity<Guid>
    {
        /// <summary>
        /// Gets the name of this editor.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Gets the unique identifier of the user who owns this editor.
        /// </summary>
        Guid UserId { get; }

        /// <summary>
        /// Gets the product source this editor works on.
        /// </summary>
        IProductSource ProductSource { get; }

        /// <summary>
        /// Gets or sets the brand repositories of this editor.
        /// </summary>
        IList<EBrandBase> Brands { get; set; }
    }
}
