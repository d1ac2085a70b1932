/*
 * Wraps a brand entity for binding. Most properties read straight from the wrapped EBrand, and
 * when set they write to it and raise a change for that property, so the entity holds those
 * values. IsNew, IsCustomized, IsReadOnly and the timestamps are read-only views of the entity.
 * NumberProducts is the one value kept only in the view model: the caller supplies it and it is
 * never written to the entity. Updated and Acknowledge forward to the entity's own methods and
 * then raise a change.
 */
using JALDATIX.Standard.Classes;
using CALLAREL.DataModel.Entities;
using System;

namespace CALLAREL.Standard.ViewModels.Entities.Product
{
    public class EBrandViewModel : Notifier, IEquatable<EBrandViewModel>
    {
        #region db context models

        public EBrand EBrand { get; internal set; }

        #endregion

        #region name

        /// <summary>
        /// viz. <see cref="EBrandBase.Name"/>
        /// </summary>
        public string Name { get => EBrand.Name; set { EBrand.Name = value; RaisePropertyChanged(nameof(Name)); } }

        #endregion

        #region description

        /// <summary>
        /// viz. <see cref="EBrandBase.Description"/>
        /// </summary>
        public string? Description { get => EBrand.Description; set { EBrand.Description = value; RaisePropertyChanged(nameof(Description)); } }

        #endregion

        #region image

        /// <summary>
        /// viz. <see cref="EBrandBase.ImagePath"/>
        /// </summary>
        public string? ImagePath { get => EBrand.ImagePath; set { EBrand.ImagePath = value; RaisePropertyChanged(nameof(ImagePath)); } }

        #endregion

        #region favorited

        /// <summary>
        /// viz. <see cref="EBrandBase.IsFavorite"/>
        /// </summary>
        public bool IsFavorite { get => EBrand.IsFavorite; set { EBrand.IsFavorite = value; RaisePropertyChanged(nameof(IsFavorite)); } }

        #endregion

        #region new

        /// <summary>
        /// viz. <see cref="EBrandBase.IsNew"/>
        /// </summary>
        public bool IsNew => EBrand.IsNew;

        #endregion

        #region customized

        /// <summary>
        /// viz. <see cref="EBrandBase.IsCustomized"/>
        /// </summary>
        public bool IsCustomized => EBrand.IsCustomized;

        #endregion

        #region read-only

        /// <summary>
        /// viz. <see cref="EBrandBase.IsReadOnly"/>
        /// </summary>
        public bool IsReadOnly => EBrand.IsReadOnly;

        #endregion

        #region hidden

        /// <summary>
        /// viz. <see cref="EBrandBase.IsHidden"/>
        /// </summary>
        public bool IsHidden { get => EBrand.IsHidden; set { EBrand.IsHidden = value; RaisePropertyChanged(nameof(IsHidden)); } }

        #endregion

        #region timestamps

        /// <summary>
        /// viz. <see cref="EBrandBase.Created"/>
        /// </summary>
        public DateTime Created => EBrand.Created;

        /// <summary>
        /// viz. <see cref="EBrandBase.LastUpdated"/>
        /// </summary>
        public DateTime LastUpdated => EBrand.LastUpdated;

        /// <summary>
        /// viz. <see cref="EBrandBase.LastCustomized"/>
        /// </summary>
        public DateTime LastCustomized => EBrand.LastCustomized;

        #endregion

        #region products

        /// <summary>
        /// Defaults to 0 unless the two-argument constructor is used. Nothing in this class
        /// recounts it when products change, so callers must set it.
        /// </summary>
        int runtime_numberProducts;
        /// <summary>
        /// Get/Set the number of <see cref="EProduct"/>s referencing this 
        /// <see cref="EBrand"/>.
        /// </summary>
        public int NumberProducts { get => runtime_numberProducts; set => SetProperty(ref runtime_numberProducts, value, nameof(NumberProducts)); }

        #endregion

        /// <summary>
        /// Starts with a fresh EBrand so the pass-through properties have an entity to read and
        /// write.
        /// </summary>
        public EBrandViewModel()
        {
            EBrand = new();
        }

        /// <summary>
        /// Wraps the given entity, so later edits through this view model are made on the EBrand it
        /// holds.
        /// </summary>
        public EBrandViewModel(EBrand eBrand)
        {
            EBrand = eBrand;
        }

        /// <summary>
        /// Chains to the single-entity constructor first, so EBrand is set before the count is
        /// stored.
        /// </summary>
        public EBrandViewModel(EBrand eBrand, int numberProducts)
            : this(eBrand)
        {
            NumberProducts = numberProducts;
        }

        /// <summary>
        /// Two view models are equal when their wrapped entities are equal by EBrand's own Equals,
        /// whatever their NumberProducts.
        /// </summary>
        public bool Equals(EBrandViewModel? other)
            => EBrand.Equals(other!.EBrand);

        /// <summary>
        /// Lets the entity update itself first, then raises a change notification without naming a
        /// property so bound views can refresh.
        /// </summary>
        public void Updated()
        {
            EBrand.Updated();
            RaisePropertyChanged();
        }

        public void Acknowledge()
        {
            EBrand.Acknowledge();
            RaisePropertyChanged();
        }
    }
}
