using JALDATIX.Application.Domain;
using CALLAREL.DataModel.Definitions.Enums;
using CALLAREL.DataModel.Serializables.MeasurementInterpretation;
using System;
using System.Collections.Generic;

namespace CALLAREL.DataModel.Entities
{
    /// <summary>
    /// Represents the headless repository of a product entity.
    /// </summary>
    public interface IProduct : IEntity<Guid>, System.IEquatable<IProduct>
    {
        /// <summary>
        /// Gets or sets the name of this product.
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// Gets or sets the description of this product.
        /// </summary>
        string Description { get; set; }

        /// <summary>
        /// Gets or sets the brand of this product.
        /// </summary>
        EBrandBase Brand { get; set; }

        /// <summary>
        /// Gets or sets the list of categories this product is in.
        /// </summary>
        List<ProductCategory> Categories { get; set; }

        /// <summary>
        /// Gets the date and time when this product was created.
        /// </summary>
        DateTime Created { get; }

        /// <summary>
        /// Gets the date and time when this product was imported or last updated.
        /// </summary>
        DateTime LastUpdated { get; }

        /// <summary>
        /// Gets the date and time when this product was last updated by the user.
        /// </summary>
        DateTime LastCustomized { get; }

        /// <summary>
        /// Gets or sets the image path to the product image.
        /// </summary>
        string ImagePath { get; set; }

        /// <summary>
        /// Gets or sets the visual representing this product when no image is set.
        /// </summary>
        ProductVisual? PlaceholderVisual { get; set; }

        /// <summary>
        /// Gets or sets the minimum <see cref="AgeGroup"/> (inclusive) eligible for using this product.
        /// </summary>
        AgeGroup MinAgeGroup { get; set; }

        /// <summary>
        /// Gets or sets the maximum <see cref="AgeGroup"/> (inclusive) eligible for using this product.
        /// </summary>
        AgeGroup MaxAgeGroup { get; set; }

        /// <summary>
        /// Gets the sequence of all <see cref="AgeGroup"/>s eligible for using this product.
        /// </summary>
        IEnumerable<AgeGroup> AgeGroups { get; }

        /// <summary>
        /// Gets or sets the <see cref="Gender"/> specification of this product.
        /// </summary>
        Gender GenderSpecification { get; set; }

        /// <summary>
        /// Gets or sets the UV protection of this product labeled as "SPF", if available.
        /// </summary>
        SunProtectionFactor? SunProtectionFactor { get; set; }

        /// <summary>
        /// Gets information whether or not this product is classified as a sun care product.
        /// </summary>
        bool HasSPFCategory { get; }

        /// <summary>
        /// Gets or sets the tuples of <see cref="SkinTypeInterpretation"/> x <see cref="SkinTypeInterpretationRange"/> describing
        /// in which measurement interpretation ranges this product should be suggested for use.
        /// </summary>
        List<InterpretationSelection> UsageSelections { get; set; }

        /// <summary>
        /// Gets the sequence of <see cref="SkinTypeInterpretationRange"/>s that describe
        /// in which skin type interpretation ranges this product should be suggested for use.
        /// </summary>
        IEnumerable<SkinTypeInterpretationRange> UsageRanges { get; }

        /// <summary>
        /// Gets or sets the <see cref="SkinConcern"/>s that this product is suggested for.
        /// </summary>
        List<SkinConcern> UsageConcerns { get; set; }

        /// <summary>
        /// Gets or sets the tuples of <see cref="SkinTypeInterpretation"/> x <see cref="SkinTypeInterpretationRange"/> describing
        /// in which measurement interpretation ranges this product should be suggested against use.
        /// </summary>
        List<InterpretationSelection> BlockedSelections { get; set; }

        /// <summary>
        /// Gets the sequence of <see cref="SkinTypeInterpretationRange"/>s that describe
        /// in which skin type interpretation ranges this product should be suggested against use.
        /// </summary>
        IEnumerable<SkinTypeInterpretationRange> BlockedRanges { get; }

        /// <summary>
        /// Gets or sets the <see cref="SkinConcern"/>s that this product is suggested against.
        /// </summary>
        List<SkinConcern> BlockedConcerns { get; set; }

        /// <summary>
        /// Gets or sets information whether this product is classified as favourite or not.
        /// </summary>
        bool IsFavorite { get; set; }

        /// <summary>
        /// Gets information whether this product is classified as new or not.
        /// </summary>
        bool IsNew { get; }

        /// <summary>
        /// Gets information whether this product is classified as customized or not.
        /// </summary>
        bool IsCustomized { get; }

        /// <summary>
        /// Gets or sets information whether this product is classified as hidden or not.
        /// </summary>
        bool IsHidden { get; set; }

        /// <summary>
        /// Gets information whether this product is classified as read only or not.
        /// </summary>
        bool IsReadOnly { get; }

        /// <summary>
        /// Gets the number of recommendations configured for this product.
        /// </summary>
        int NumberRecommendations { get; }
    }
}
