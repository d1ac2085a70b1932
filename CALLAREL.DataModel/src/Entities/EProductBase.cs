using JALDATIX.Application.Domain;
using JALDATIX.Standard.Helpers;
using Newtonsoft.Json;
using CALLAREL.DataModel.Definitions.Enums;
using CALLAREL.DataModel.Extensions;
using CALLAREL.DataModel.Serializables.MeasurementInterpretation;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CALLAREL.DataModel.Entities
{
    /// <summary>
    /// Represents a product in a database. <br/><br/>
    /// This class is abstract and all methods and properties are virtual, to allow override from other classes, mostly meant for Models which bind to those entities.
    /// </summary>
    public abstract class EProductBase : Entity<Guid>, IAggregateRoot, IProduct, IEquatable<IProduct>, IEquatable<EProductBase>
    {
        // Metadata
        /// <summary>
        /// Name of the product.
        /// </summary>
        public virtual string Name { get; set; }
        /// <summary>
        /// Description of the product.
        /// </summary>
        public virtual string Description { get; set; }
        /// <summary>
        /// Comment of the product.
        /// </summary>
        public virtual string Comment { get; set; }
        /// <summary>
        /// Brand of the product => FK.
        /// </summary>
        public virtual EBrandBase Brand { get; set; }
        /// <summary>
        /// Categories of the product.
        /// </summary>
        public virtual List<ProductCategory> Categories { get; set; }
        /// <summary>
        /// Timestamp of the product creation.
        /// </summary>
        public virtual DateTime Created { get; private set; }
        /// <summary>
        /// Timestamp of the last update to the product.
        /// </summary>
        public virtual DateTime LastUpdated { get; private set; }
        /// <summary>
        /// Timestamp of the last customization to the product.
        /// </summary>
        public virtual DateTime LastCustomized { get; private set; }
        /// <summary>
        /// The path to the image of the product
        /// </summary>
        public virtual string ImagePath { get; set; }
        /// <summary>
        /// The <see cref="ProductVisual"/> to be displayed as placeholder when there is no image.
        /// </summary>
        public virtual ProductVisual? PlaceholderVisual { get; set; }

        // User Selections
        /// <summary>
        /// The gender at which the product is aimed. Licence groups with other gender will not see the product.
        /// </summary>
        public virtual Gender GenderSpecification { get; set; }
        /// <summary>
        /// The lower limit of the allowed AgeGroups to use a product.
        /// </summary>
        public virtual AgeGroup MinAgeGroup { get; set; }
        /// <summary>
        /// The upper limit of the allowed AgeGroups to use a product.
        /// </summary>
        public virtual AgeGroup MaxAgeGroup { get; set; }
        /// <summary>
        /// Returns an <see cref="IEnumerable{AgeGroup}"/> containing all <see cref="AgeGroup"/>s allowed to use a product.
        /// </summary>
        public virtual IEnumerable<AgeGroup> AgeGroups => EnumHelper.GetRangeByMinMax(MinAgeGroup, MaxAgeGroup);
        
        // Product Characteristics
        /// <summary>
        /// The Sun Protection Factor (SPF) rating of the product
        /// </summary>
        public virtual SunProtectionFactor? SunProtectionFactor { get; set; }
        /// <summary>
        /// User selections that should be used for product recommendations in skin treatment cases.
        /// </summary>
        public virtual List<InterpretationSelection> UsageSelections { get; set; }
        /// <summary>
        /// Concern selections that should be used for product recommendations in skin treatment cases.
        /// </summary>
        public virtual List<SkinConcern> UsageConcerns { get; set; }
        /// <summary>
        /// User selections to block a product from recommendation in skin treatment cases.
        /// </summary>
        public virtual List<InterpretationSelection> BlockedSelections { get; set; }
        /// <summary>
        /// Concern selections to block a product from recommendation in skin treatment cases.
        /// </summary>
        public virtual List<SkinConcern> BlockedConcerns { get; set; }

        // Management
        /// <summary>
        /// Whether or not a product is marked as favorite.
        /// </summary>
        public virtual bool IsFavorite { get; set; }
        /// <summary>
        /// Whether or not the product could be marked as <see cref="IsNew"/> the <see cref="Acknowledge"/> method has not been called yet.
        /// </summary>
        public virtual bool IsNew { get; private set; }
        /// <summary>
        /// Whether or not the product has been customized by a non-admin user. Product can still be changed after customization.
        /// </summary>
        public virtual bool IsCustomized { get; private set; }
        /// <summary>
        /// Whether or not the product is displayed or hidden.
        /// </summary>
        public virtual bool IsHidden { get; set; }
        /// <summary>
        /// Whether or not to prevent any changes to product data.
        /// </summary>
        public virtual bool IsReadOnly { get; private set; }
        /// <summary>
        /// Count of calls to <see cref="Recommend"/> method from within skin treatment cases.
        /// </summary>
        public virtual int NumberRecommendations { get; private set; }

        /// <summary>
        /// Returns a <see cref="IEnumerable{SkinTypeInterpretationRange}"/> containing all <see cref="SkinTypeInterpretationRange"/>s saved in <see cref="UsageSelections"/>.
        /// </summary>
        public virtual IEnumerable<SkinTypeInterpretationRange> UsageRanges => UsageSelections?.SelectMany(c => c.Ranges);
        /// <summary>
        /// Returns a <see cref="IEnumerable{SkinTypeInterpretationRange}"/> containing all <see cref="SkinTypeInterpretationRange"/>s saved in <see cref="BlockedSelections"/>.
        /// </summary>
        public virtual IEnumerable<SkinTypeInterpretationRange> BlockedRanges => BlockedSelections?.SelectMany(c => c.Ranges);

        /// <summary>
        /// Returns true if product is in any <see cref="ProductCategory"/> tagged with the <see cref="ProductCategoryExtensions.IsSPFCategory(ProductCategory)"/> method.
        /// </summary>
        public virtual bool HasSPFCategory { get => Categories.Any(c => c.IsSPFCategory()); }


        /// <summary>
        /// Initializes a new instance of <see cref="EProductBase"/>.
        /// </summary>
        public EProductBase()
        {
            // Both timestamps take the same instant, so a new product reads as not updated since
            // creation. LastCustomized is left at its default value.
            Created = DateTime.UtcNow;
            LastUpdated = Created;
            IsNew = true;
            // New products show the CanOpen visual until a placeholder is chosen.
            PlaceholderVisual = ProductVisual.CanOpen;
            // Lists start empty rather than null. HasSPFCategory calls Any on Categories, which
            // throws if a caller later sets it to null. UsageRanges and BlockedRanges return null
            // in that case.
            this.Categories = new List<ProductCategory>();
            // MinAgeGroup takes the first and MaxAgeGroup the last of the values returned, so a
            // new product is open to the whole age span that AgeGroups yields.
            var range = EnumHelper.GetAllValues<AgeGroup>();
            this.MinAgeGroup = range.First();
            this.MaxAgeGroup = range.Last();
            this.UsageSelections = new List<InterpretationSelection>();
            this.UsageConcerns = new List<SkinConcern>();
            this.BlockedSelections = new List<InterpretationSelection>();
            this.BlockedConcerns = new List<SkinConcern>();
        }

        /// <summary>
        /// These setters let other code write values whose property setters are private.
        /// </summary>
        public virtual void SetId(Guid id) => Id = id;
        public virtual void SetCreated(DateTime created) => this.Created = created;
        public virtual void SetLastUpdated(DateTime lastUpdated) => this.LastUpdated = lastUpdated;
        /// <summary>
        /// Unlike SetAsReadOnly, this can also clear the flag.
        /// </summary>
        public virtual void SetIsReadOnly(bool value) => this.IsReadOnly = value;
        /// <summary>
        /// Methods updates the <see cref="LastUpdated"/> property.
        /// </summary>
        public virtual void Updated() => this.LastUpdated = DateTime.UtcNow;
        /// <summary>
        /// Methods updates the <see cref="IsNew"/> property.
        /// </summary>
        public virtual void Acknowledge() => this.IsNew = false;
        /// <summary>
        /// Methods updates the <see cref="NumberRecommendations"/> property.
        /// </summary>
        public virtual void Recommend() => NumberRecommendations++;
        /// <summary>
        /// Any EBrandBase is accepted here. On an EProduct, the hiding Brand property casts with
        /// "as", so a brand that is not an EBrand reads back as null there.
        /// </summary>
        public virtual void SetBrand(EBrandBase brand) => this.Brand = brand;
        /// <summary>
        /// Method sets the value of the <see cref="IsReadOnly"/> property to true.
        /// </summary>
        public virtual void SetAsReadOnly() => this.IsReadOnly = true;


        /// <summary>
        /// Both overloads use "is", so null or a non-EProductBase argument gives false. Otherwise
        /// they defer to the Id comparison below.
        /// </summary>
        public override bool Equals(Entity<Guid> other) => other is EProductBase product && Equals(product);
        public virtual bool Equals(IProduct other) => other is EProductBase product && Equals(product);
        /// <summary>
        /// Only Id is compared, so two products with different data but the same Id are equal.
        /// EProduct overrides this to also require the other to be an EProduct.
        /// </summary>
        public virtual bool Equals(EProductBase other) => Id == other.Id;


        /// <summary>
        /// Returns Name as is, which may be null.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }
    }
}
