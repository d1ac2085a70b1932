/*
 * Exposes the settings of an EProductBaseFilter as bindable properties. Each getter reads the
 * Setting of the matching filter entry. Each setter writes that Setting first and then raises a
 * change notice for that one property, so listeners read the new value. ResetFilter resets the
 * wrapped filter and then notifies every property at once. Changes made directly on EProductFilter
 * raise no notice here.
 */
using JALDATIX.Standard.Classes;
using CALLAREL.DataModel.Definitions.Enums;
using CALLAREL.DataModel.Entities;
using CALLAREL.DataModel.Filters;

namespace CALLAREL.Standard.ViewModels
{
    /// <summary>
    /// Passes the settings of an <see cref="EProductBaseFilter"/> on to bindings.
    /// </summary>
    public class EProductBaseFilterViewModel : Notifier
    {
        /// <summary>
        /// Stored as given, with no null check, so every property below reads and writes this same
        /// instance.
        /// </summary>
        public EProductBaseFilter EProductFilter { get; }

        public IBrand Brand { get => EProductFilter.Brand.Setting; set { EProductFilter.Brand.Setting = value; RaisePropertyChanged(nameof(Brand)); } }
        public ProductCategory? Category { get => EProductFilter.Category.Setting; set { EProductFilter.Category.Setting = value; RaisePropertyChanged(nameof(Category)); } }
        public Gender? GenderSpecification { get => EProductFilter.GenderSpecification.Setting; set { EProductFilter.GenderSpecification.Setting = value; RaisePropertyChanged(nameof(GenderSpecification)); } }
        /// <summary>
        /// MinAgeGroup and MaxAgeGroup are set independently, and this class never compares them.
        /// </summary>
        public AgeGroup MinAgeGroup { get => EProductFilter.MinAgeGroup.Setting; set { EProductFilter.MinAgeGroup.Setting = value; RaisePropertyChanged(nameof(MinAgeGroup)); } }
        public AgeGroup MaxAgeGroup { get => EProductFilter.MaxAgeGroup.Setting; set { EProductFilter.MaxAgeGroup.Setting = value; RaisePropertyChanged(nameof(MaxAgeGroup)); } }
        public bool IsFavorite { get => EProductFilter.IsFavorite.Setting; set { EProductFilter.IsFavorite.Setting = value; RaisePropertyChanged(nameof(IsFavorite)); } }
        public bool IsHidden { get => EProductFilter.IsHidden.Setting; set { EProductFilter.IsHidden.Setting = value; RaisePropertyChanged(nameof(IsHidden)); } }

        public EProductBaseFilterViewModel(EProductBaseFilter filter)
        {
            EProductFilter = filter;
        }

        public void ResetFilter()
        {
            EProductFilter.ResetFilter();
            // A reset can change any setting at once, so every binding is told to read its value
            // again.
            RaiseAllPropertiesChanged();
        }
    }
}
