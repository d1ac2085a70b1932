/*
 * Wraps a product entity for editing and display. Plain properties pass through to the wrapped
 * EProduct and raise their own change when set. Setters whose inputs feed computed values also
 * raise a change for each value that depends on them. The profiles (BaseProfile, SkinProfile,
 * BlockedProfile) and their counts and flags are rebuilt from the entity on every read rather than
 * cached, which is why those extra notifications keep bindings current. The brand is held as a
 * separate EBrandViewModel, built from the entity's brand in the constructor and again in
 * SetBrand.
 */
using JALDATIX.Standard.Classes;
using CALLAREL.DataModel.Definitions.Enums;
using CALLAREL.DataModel.Entities;
using CALLAREL.DataModel.Serializables.MeasurementInterpretation;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CALLAREL.Standard.ViewModels.Entities.Product
{
    public class EProductViewModel : Notifier, IEquatable<EProductViewModel>
    {
        #region db context model

        public EProduct EProduct { get; internal set; }

        #endregion

        #region name

        /// <summary>
        /// viz. <see cref="EProductBase.Name"/>
        /// </summary>
        public string Name { get => EProduct.Name; set { EProduct.Name = value; RaisePropertyChanged(nameof(Name)); } }

        #endregion

        #region description

        public string? Description { get => EProduct.Description; set { EProduct.Description = value; RaisePropertyChanged(nameof(Description)); } }

        #endregion

        #region comment

        /// <summary>
        /// viz. <see cref="EProductBase.Comment"/>
        /// </summary>
        public string? Comment { get => EProduct.Comment; set { EProduct.Comment = value; RaisePropertyChanged(nameof(Comment)); } }

        #endregion

        #region brand

        /// <summary>
        /// Stays null when the entity has no brand or its brand is not an EBrand. The private
        /// setter means only the constructor and SetBrand assign it.
        /// </summary>
        EBrandViewModel? runtime_brand;
        public EBrandViewModel? Brand
        {
            get => runtime_brand;
            private set => SetProperty(ref runtime_brand, value, nameof(Brand));
        }

        #endregion

        #region categories

        /// <summary>
        /// viz. <see cref="EProductBase.Categories"/>
        /// </summary>
        public List<ProductCategory> Categories
        {
            get => EProduct.Categories;
            // HasSPFCategory is raised as well, so a binding to it re-reads the entity after the
            // categories change.
            set
            {
                EProduct.Categories = value;
                RaisePropertyChanged(nameof(Categories));
                RaisePropertyChanged(nameof(HasSPFCategory));
            }
        }

        #endregion

        #region timestamps

        /// <summary>
        /// viz. <see cref="EProductBase.Created"/>
        /// </summary>
        public DateTime Created => EProduct.Created;

        /// <summary>
        /// viz. <see cref="EProductBase.LastUpdated"/>
        /// </summary>
        public DateTime LastUpdated => EProduct.LastUpdated;

        /// <summary>
        /// viz. <see cref="EProductBase.LastCustomized"/>
        /// </summary>
        public DateTime LastCustomized => EProduct.LastCustomized;

        #endregion

        #region image

        /// <summary>
        /// viz. <see cref="EProductBase.ImagePath"/>
        /// </summary>
        public string? ImagePath { get => EProduct.ImagePath; set { EProduct.ImagePath = value; RaisePropertyChanged(nameof(ImagePath)); } }

        #endregion

        #region placeholder image

        /// <summary>
        /// viz. <see cref="EProductBase.PlaceholderVisual"/>
        /// </summary>
        public ProductVisual? PlaceholderVisual { get => EProduct.PlaceholderVisual; set { EProduct.PlaceholderVisual = value; RaisePropertyChanged(nameof(PlaceholderVisual)); } }

        #endregion

        #region gender

        /// <summary>
        /// viz. <see cref="EProductBase.GenderSpecification"/>
        /// </summary>
        public Gender GenderSpecification
        {
            get => EProduct.GenderSpecification;
            // BaseProfile starts with the gender, so changing it must also notify BaseProfile.
            set
            {
                EProduct.GenderSpecification = value;
                RaisePropertyChanged(nameof(GenderSpecification));
                RaisePropertyChanged(nameof(BaseProfile));
            }
        }

        #endregion

        #region min. age group

        /// <summary>
        /// viz. <see cref="EProductBase.MinAgeGroup"/>
        /// </summary>
        public AgeGroup MinAgeGroup
        {
            get => EProduct.MinAgeGroup;
            // AgeGroups and BaseProfile are notified too, so bindings re-read them once the lower
            // bound changes. The MaxAgeGroup setter does the same for the upper bound.
            set
            {
                EProduct.MinAgeGroup = value;
                RaisePropertyChanged(nameof(MinAgeGroup));
                RaisePropertyChanged(nameof(AgeGroups));
                RaisePropertyChanged(nameof(BaseProfile));
            }
        }

        #endregion

        #region max. age group

        /// <summary>
        /// viz. <see cref="EProductBase.MaxAgeGroup"/>
        /// </summary>
        public AgeGroup MaxAgeGroup
        {
            get => EProduct.MaxAgeGroup;
            set
            {
                EProduct.MaxAgeGroup = value;
                RaisePropertyChanged(nameof(MaxAgeGroup));
                RaisePropertyChanged(nameof(AgeGroups));
                RaisePropertyChanged(nameof(BaseProfile));
            }
        }

        #endregion

        #region age groups

        /// <summary>
        /// viz. <see cref="EProductBase.AgeGroups"/>
        /// </summary>
        public IEnumerable<AgeGroup> AgeGroups => EProduct.AgeGroups;

        #endregion

        #region sun protection factor

        public SunProtectionFactor? SunProtectionFactor { get => EProduct.SunProtectionFactor; set { EProduct.SunProtectionFactor = value; RaisePropertyChanged(nameof(SunProtectionFactor)); } }

        /// <summary>
        /// Read-only and taken from the entity. The Categories setter keeps bindings current by
        /// raising its change.
        /// </summary>
        public bool HasSPFCategory => EProduct.HasSPFCategory;

        #endregion

        #region skin indication

        /// <summary>
        /// Replacing the selections notifies every value built from them: UsageRanges from the
        /// entity, and SkinProfile with its count and flag built here. A new property that reads
        /// UsageSelections needs its own notification added to this setter.
        /// </summary>
        public List<InterpretationSelection> UsageSelections
        {
            get => EProduct.UsageSelections;
            set
            {
                EProduct.UsageSelections = value;
                RaisePropertyChanged(nameof(UsageSelections));
                RaisePropertyChanged(nameof(UsageRanges));
                RaisePropertyChanged(nameof(SkinProfile));
                RaisePropertyChanged(nameof(SkinProfileCount));
                RaisePropertyChanged(nameof(HasSkinProfile));
            }
        }

        public IEnumerable<SkinTypeInterpretationRange> UsageRanges => EProduct.UsageRanges;

        #endregion

        #region skin concerns

        /// <summary>
        /// Concerns feed SkinProfile but not UsageRanges, so only the profile notifications follow
        /// a change to this list.
        /// </summary>
        public List<SkinConcern> UsageConcerns
        {
            get => EProduct.UsageConcerns;
            set
            {
                EProduct.UsageConcerns = value;
                RaisePropertyChanged(nameof(UsageConcerns));
                RaisePropertyChanged(nameof(SkinProfile));
                RaisePropertyChanged(nameof(SkinProfileCount));
                RaisePropertyChanged(nameof(HasSkinProfile));
            }
        }

        #endregion

        #region blocked interpretation indication

        /// <summary>
        /// Mirrors UsageSelections for the blocked side: BlockedRanges and the blocked profile
        /// values are notified after the entity's list is replaced.
        /// </summary>
        public List<InterpretationSelection> BlockedSelections
        {
            get => EProduct.BlockedSelections;
            set
            {
                EProduct.BlockedSelections = value;
                RaisePropertyChanged(nameof(BlockedSelections));
                RaisePropertyChanged(nameof(BlockedRanges));
                RaisePropertyChanged(nameof(BlockedProfile));
                RaisePropertyChanged(nameof(BlockedProfileCount));
                RaisePropertyChanged(nameof(HasBlockedProfile));
            }
        }

        public IEnumerable<SkinTypeInterpretationRange> BlockedRanges => EProduct.BlockedRanges;

        #endregion

        #region blocked skin concerns

        /// <summary>
        /// Like UsageConcerns, blocked concerns only affect BlockedProfile, its count and its flag.
        /// </summary>
        public List<SkinConcern> BlockedConcerns
        {
            get => EProduct.BlockedConcerns;
            set
            {
                EProduct.BlockedConcerns = value;
                RaisePropertyChanged(nameof(BlockedConcerns));
                RaisePropertyChanged(nameof(BlockedProfile));
                RaisePropertyChanged(nameof(BlockedProfileCount));
                RaisePropertyChanged(nameof(HasBlockedProfile));
            }
        }

        #endregion

        #region favorited

        /// <summary>
        /// viz. <see cref="EProductBase.IsFavorite"/>
        /// </summary>
        public bool IsFavorite { get => EProduct.IsFavorite; set { EProduct.IsFavorite = value; RaisePropertyChanged(nameof(IsFavorite)); } }

        #endregion

        #region hidden

        /// <summary>
        /// viz. <see cref="EProductBase.IsHidden"/>
        /// </summary>
        public bool IsHidden { get => EProduct.IsHidden; set { EProduct.IsHidden = value; RaisePropertyChanged(nameof(IsHidden)); } }

        #endregion

        #region new

        /// <summary>
        /// viz. <see cref="EProductBase.IsNew"/>
        /// </summary>
        public bool IsNew => EProduct.IsNew;

        #endregion

        #region customized

        /// <summary>
        /// viz. <see cref="EProductBase.IsCustomized"/>
        /// </summary>
        public bool IsCustomized => EProduct.IsCustomized;

        #endregion

        #region read-only

        /// <summary>
        /// viz. <see cref="EProductBase.IsReadOnly"/>
        /// </summary>
        public bool IsReadOnly => EProduct.IsReadOnly;

        #endregion

        #region convenient properties

        /// <summary>
        /// True when AgeGroups contains every defined AgeGroup value.
        /// </summary>
        public bool IsAllAgeGroups => !Enum.GetValues(typeof(AgeGroup)).Cast<AgeGroup>().Except(AgeGroups).Any();

        /// <summary>
        /// Builds a new list on every read, with the gender first and then each entry of AgeGroups,
        /// so one gender and two age groups give three entries. AgeGroups goes through
        /// Cast&lt;Enum&gt; because covariance does not apply to value-type enums, so a sequence of
        /// AgeGroup cannot be added to a List of Enum directly. The initializer boxes the gender to
        /// Enum.
        /// </summary>
        public IEnumerable<Enum> BaseProfile
        {
            get
            {
                var list = new List<Enum> { GenderSpecification };
                list.AddRange(AgeGroups.Cast<Enum>());
                return list;
            }
        }

        /// <summary>
        /// Also rebuilt on each read, with selections first and concerns after, so two usage
        /// selections and one concern give a three-item list in that order. Concerns go through
        /// Cast&lt;Enum&gt; for the same covariance reason, which boxes each one so the list of
        /// object accepts them.
        /// </summary>
        public IEnumerable<object> SkinProfile
        {
            get
            {
                var list = new List<object>();
                list.AddRange(UsageSelections);
                list.AddRange(UsageConcerns.Cast<Enum>());
                return list;
            }
        }

        /// <summary>
        /// Same layout as SkinProfile, built from the blocked selections followed by the blocked
        /// concerns.
        /// </summary>
        public IEnumerable<object> BlockedProfile
        {
            get
            {
                var list = new List<object>();
                list.AddRange(BlockedSelections);
                list.AddRange(BlockedConcerns.Cast<Enum>());
                return list;
            }
        }

        /// <summary>
        /// Each of these four re-runs its profile getter, so every read builds a fresh list. A
        /// profile with no selections and no concerns gives false and 0.
        /// </summary>
        public bool HasSkinProfile => SkinProfile.Any();

        public bool HasBlockedProfile => BlockedProfile.Any();

        public int SkinProfileCount => SkinProfile.Count();

        public int BlockedProfileCount => BlockedProfile.Count();


        #endregion

        #region ctor

        /// <summary>
        /// Starts with a fresh EProduct and no Brand wrapper.
        /// </summary>
        public EProductViewModel()
        {
            EProduct = new();
        }

        public EProductViewModel(EProduct eProduct)
        {
            EProduct = eProduct;
            // Only a brand of type EBrand is wrapped. The new wrapper has NumberProducts 0 because
            // the one-argument EBrandViewModel constructor is used.
            if (eProduct.Brand is EBrand eBrand) Brand = new(eBrand);
        }

        #endregion

        /// <summary>
        /// Equality is the wrapped entities' equality, and the Brand wrapper plays no part in it.
        /// </summary>
        public bool Equals(EProductViewModel? other)
            => EProduct.Equals(other!.EProduct);

        /// <summary>
        /// Updates the entity first, then raises a notification without a property name so views
        /// can refresh values derived from it.
        /// </summary>
        public void Updated()
        {
            EProduct.Updated();
            RaisePropertyChanged();
        }

        public void Acknowledge()
        {
            EProduct.Acknowledge();
            RaisePropertyChanged();
        }

        /// <summary>
        /// The entity decides which brand it keeps, and the wrapper is then rebuilt from
        /// EProduct.Brand rather than from the argument, so it matches what was stored. A fresh
        /// EBrandViewModel is made each time, so NumberProducts from an earlier wrapper is not
        /// carried over. A stored brand that is not an EBrand sets Brand to null, and the change is
        /// raised through the private setter.
        /// </summary>
        public void SetBrand(EBrandBase brand)
        {
            EProduct.SetBrand(brand);
            if (EProduct.Brand is EBrand eBrand) Brand = new(eBrand);
            else Brand = null;
        }
    }
}
