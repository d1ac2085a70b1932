using JALDATIX.Standard.Extensions;
using JALDATIX.Standard.Helpers;
using CALLAREL.DataModel.Definitions.Enums;
using CALLAREL.DataModel.Serializables.MeasurementInterpretation;
using System;
using System.Linq;

namespace CALLAREL.DataModel.Entities
{
    /// <summary>
    /// Represents a product in a database. <br/><br/>
    /// All methods and properties are virtual, to allow override from other classes, mostly meant for Models which bind to those entities.
    /// </summary>
    public class EProduct : EProductBase, IEquatable<EProduct>
    {
        /// <summary>
        /// Brand of the product => FK.
        /// </summary>
        public virtual new EBrand Brand { get => base.Brand as EBrand; set => base.Brand = value; }

        /// <summary>
        /// Initializes a new instance of <see cref="EProduct"/>.
        /// </summary>
        public EProduct() { }


        /// <summary>
        /// Only another EProduct can be equal. Any other EProductBase gives false even with the
        /// same Id.
        /// </summary>
        public override bool Equals(EProductBase other) => other is EProduct product && Equals(product);
        public virtual bool Equals(EProduct other) => this.Id == other.Id;


        /// <summary>
        /// Creates a new random <see cref="EProduct"/>.
        /// </summary>
        /// <param name="brand">An optional <see cref="EBrand"/> instance assigned as the brand of the product.</param>
        /// <param name="rnd">A <see cref="Random"/> instance. If <see langword="null"/>, a randomly seeded one is used.</param>
        public static EProduct Random(EBrand brand = null, Random rnd = null)
        {
            // A seeded Random can be passed to get reproducible products.
            rnd ??= RandomHelper.WithRandomSeed();

            // The doubled braces leave a literal {0} for String.Format below to fill with 0 to
            // 999, e.g. "Product 42".
            var productNames = new string[] { $"{Localization.Misc.Product} {{0}}", $"{Localization.Misc.Complexion} {{0}}" };
            // Next(3) yields 0, 1 or 2 usage selections.
            var selectionsCount = rnd.Next(3);
            // Next(1) returns only 0, so random products get no blocked selections.
            var concernsCount = rnd.Next(1);
            var agerange = EnumHelper.CreateRandomRange<AgeGroup>(rnd);
            // Falls back to the full age span when the random range is null or empty, so First and
            // Last below do not throw.
            if (agerange is null || !agerange.Any())
                agerange = EnumHelper.GetAllValues<AgeGroup>();

            var product = new EProduct()
            {
                Name = String.Format(productNames.Random(rnd), rnd.Next(1000)),

                Brand = brand,
                Categories = EnumHelper.CreateRandomList<ProductCategory>(1, 2, rnd).ToList(),
                
                GenderSpecification = EnumHelper.GetRandom<Gender>(rnd),
                PlaceholderVisual = EnumHelper.GetRandom<ProductVisual>(rnd),

                MinAgeGroup = agerange.First(),
                MaxAgeGroup = agerange.Last(),

                UsageSelections = InterpretationSelection.MultipleRandom(selectionsCount, true, rnd).ToList(),
                UsageConcerns = EnumHelper.CreateRandomList<SkinConcern>(1, 2, rnd).ToList(),

                BlockedSelections = InterpretationSelection.MultipleRandom(concernsCount, true, rnd).ToList(),
                BlockedConcerns = EnumHelper.CreateRandomList<SkinConcern>(0, 1, rnd).ToList()
            };

            // The SPF is only set when a category counts as an SPF category. This runs after the
            // initializer because it reads Categories, which the initializer sets.
            if (product.HasSPFCategory)
                product.SunProtectionFactor = EnumHelper.GetRandom<SunProtectionFactor>(rnd);

            return product;
        }
        /// <summary>
        /// Copies catalogue data only. The duplicate gets new timestamps, IsNew set, zero
        /// recommendations and default favorite, hidden and read-only flags. Comment is not copied.
        /// A null nameAppendix leaves the name unchanged. The brand object is shared, while the
        /// lists are deep-copied.
        /// </summary>
        public static EProduct Duplicate(EProduct other, string imageCopyDestination = null, string nameAppendix = null)
        {
            var product = new EProduct()
            {
                Name = other.Name + nameAppendix,
                Description = other.Description,

                Brand = other.Brand,
                Categories = other.Categories.DeepCopy(),

                GenderSpecification = other.GenderSpecification,
                PlaceholderVisual = other.PlaceholderVisual,

                MinAgeGroup = other.MinAgeGroup,
                MaxAgeGroup = other.MaxAgeGroup,

                UsageSelections = other.UsageSelections.DeepCopy(),
                UsageConcerns = other.UsageConcerns.DeepCopy(),
                BlockedSelections = other.BlockedSelections.DeepCopy(),
                BlockedConcerns = other.BlockedConcerns.DeepCopy(),

                SunProtectionFactor = other.SunProtectionFactor
            };

            // With a destination, the image is copied under a unique short name. If that copy
            // fails, ImagePath stays null. Without a destination, both products point at the same
            // image file.
            if (imageCopyDestination != null && other.ImagePath != null)
            {
                if (FileHelper.TryCopyFile(other.ImagePath, imageCopyDestination, out string copiedFile, FileHelper.GetUniquePathsafeShortName()))
                    product.ImagePath = copiedFile;
            }
            else
                product.ImagePath = other.ImagePath;

            return product;
        }
    }
}
