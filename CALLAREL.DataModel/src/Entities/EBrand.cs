using JALDATIX.Standard.Helpers;
using System;

namespace CALLAREL.DataModel.Entities
{
    /// <summary>
    /// Represents a brand in a database. <br/><br/>
    /// All methods and properties are virtual, to allow override from other classes, mostly meant for Models which bind to those entities.
    /// </summary>
    public class EBrand : EBrandBase, IEquatable<EBrand>
    {
        /// <summary>
        /// Initializes a new instance of <see cref="EBrand"/>.
        /// </summary>
        public EBrand() { }

        /// <summary>
        /// Only another EBrand can be equal. A different EBrandBase subtype with the same Id gives
        /// false.
        /// </summary>
        public override bool Equals(EBrandBase other) => other is EBrand brand && Equals(brand);
        public virtual bool Equals(EBrand other) => this.Id == other.Id;

        /// <summary>
        /// Creates a new random <see cref="EBrand"/>.
        /// </summary>
        /// <param name="rnd">A <see cref="Random"/> instance. If <see langword="null"/>, a randomly seeded one is used.</param>
        public static EBrand Random(Random rnd = null)
        {
            // A seeded Random can be passed to get reproducible brands.
            rnd ??= RandomHelper.WithRandomSeed();
            // Next(0, 100) yields 0 to 99, so random brand names can repeat.
            return new EBrand() { Name = $"{Localization.Misc.Brand} {rnd.Next(0, 100)}" };
        }
    }
}
