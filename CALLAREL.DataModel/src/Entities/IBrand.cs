using System;
using JALDATIX.Application.Domain;

namespace CALLAREL.DataModel.Entities
{
    /// <summary>
    /// Represents the headless repository of global ("common") brand entities.
    /// </summary>
    public interface IBrand : IEntity<Guid>, System.IEquatable<IBrand>
    {
        /// <summary>
        /// Gets or sets the name of this brand.
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// Gets or sets the description of this brand.
        /// </summary>
        string Description { get; set; }

        /// <summary>
        /// Gets or sets the image path to the brand icon associated with this brand.
        /// </summary>
        string ImagePath { get; set; }

        /// <summary>
        /// Gets or sets information whether this brand is classified as favorite or not.
        /// </summary>
        bool IsFavorite { get; set; }

        /// <summary>
        /// Gets information whether this brand is classified as new or not.
        /// </summary>
        bool IsNew { get; }

        /// <summary>
        /// Gets information whether this brand is classified as customized or not.
        /// </summary>
        bool IsCustomized { get; }

        /// <summary>
        /// Gets or sets information whether this brand is classified as hidden or not.
        /// </summary>
        bool IsHidden { get; set; }

        /// <summary>
        /// Gets information whether this brand is classified as read only or not.
        /// </summary>
        bool IsReadOnly { get; }

        /// <summary>
        /// Gets the date and time when this brand was created.
        /// </summary>
        DateTime Created { get; }

        /// <summary>
        /// Gets the date and time when this brand was imported or last updated.
        /// </summary>
        DateTime LastUpdated { get; }

        /// <summary>
        /// Gets the date and time when this brand was last updated by the user.
        /// </summary>
        DateTime LastCustomized { get; }
    }
}
