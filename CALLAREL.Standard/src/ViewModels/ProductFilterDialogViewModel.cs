/*
 * Drives a dialog for editing a product filter. Prepare takes the caller's parameters and builds a
 * working filter view model around either a new filter or a deep copy of FilterForEdit, so edits
 * stay local until Accept. Accept writes a second deep copy to Parameters.ResultFilter and closes
 * the dialog; Cancel closes it without writing anything. The brand and category pickers list the
 * collections carried in the parameters, and the age range is edited in a nested dialog. Prepare
 * must run before Brands, Categories or any command is used, because those dereference Parameters
 * and Filter.
 */
using JALDATIX.Standard.Extensions;
using JALDATIX.Standard.Mvx.ViewModels;
using JALDATIX.Standard.Services;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using CALLAREL.DataModel.Definitions.Enums;
using CALLAREL.DataModel.Entities;
using CALLAREL.DataModel.Filters;
using CALLAREL.Standard.Helpers;
using CALLAREL.Standard.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CALLAREL.Standard.ViewModels
{
    public class ProductFilterDialogViewModel : MvxViewModel<ProductFilterDialogVMParameters>
    {
        readonly IMvxNavigationService _navigationService;

        /// <summary>
        /// Resolved in Initialize, so null until then.
        /// </summary>
        INotificationService? _notificationService;
        ISCSDialogService? _callarelDialogService;

        public ProductFilterDialogViewModel( IMvxNavigationService navigationService )
        {
            _navigationService = navigationService ?? throw new ArgumentNullException( nameof( navigationService ) );
        }

        ProductFilterDialogVMParameters? _parameters;
        public ProductFilterDialogVMParameters? Parameters
        {
            get => _parameters;
            set => SetProperty( ref _parameters, value );
        }

        EProductBaseFilterViewModel? _filter;
        public EProductBaseFilterViewModel? Filter
        {
            get => _filter;
            set => SetProperty( ref _filter, value );
        }

        /// <summary>
        /// The null-forgiving access throws if read before Prepare has set Parameters.
        /// </summary>
        public IEnumerable<IBrand>? Brands => Parameters!.Brands;
        /// <summary>
        /// False for a null or empty sequence; SelectBrand checks it before opening a dialog.
        /// </summary>
        public bool BrandsAvailable => Brands is not null && Brands.Any();

        public IEnumerable<ProductCategory>? Categories => Parameters!.Categories;
        public bool CategoriesAvailable => Categories is not null && Categories.Any();

        public override void Prepare( ProductFilterDialogVMParameters parameters )
        {
            Parameters = parameters;

            // Without a filter to edit, the dialog starts from a fresh default filter.
            if( parameters.FilterForEdit is null )
            {
                Filter = new EProductBaseFilterViewModel( new EProductBaseFilter() );
            }
            else
            {
                // A deep copy keeps edits, and a cancel, from touching the caller's FilterForEdit.
                Filter = new EProductBaseFilterViewModel( parameters.FilterForEdit.DeepCopy<EProductBaseFilter>( ) );
            }
        }

        public override Task Initialize()
        {
            _notificationService = Mvx.IoCProvider!.Resolve<INotificationService>();
            _callarelDialogService = Mvx.IoCProvider!.Resolve<ISCSDialogService>();

            return base.Initialize();
        }

        public override void ViewAppeared()
        {
            base.ViewAppeared();
        }

        /// <summary>
        /// Each read of this property builds a new command instance.
        /// </summary>
        public IMvxCommand AcceptCommand => new MvxCommand( Accept );
        public async void Accept()
        {
            // Copied again so the result does not share state with the working filter, which
            // ResetFilter or later edits could change.
            Parameters!.ResultFilter = Filter!.EProductFilter.DeepCopy<EProductBaseFilter>();

            await _navigationService.Close( this );
        }

        public IMvxCommand CancelCommand => new MvxCommand( Cancel );
        public async void Cancel()
        {
            await _navigationService.Close( this );
        }

        public IMvxCommand ResetFilterCommand => new MvxCommand( ResetFilter );
        public void ResetFilter()
        {
            Filter!.ResetFilter();
        }

        public IMvxCommand SelectBrandCommand => new MvxCommand( SelectBrand );
        public async void SelectBrand()
        {
            // Returns silently when there are no brands, so no empty dialog is shown.
            if( !BrandsAvailable ) return;

            var selectedBrandObject = await DialogHelper.PerformCustomDialogAsync( Brands!.Select( d => new SelectionDialogItem( d ) ) );
            // A dismissed dialog, or a result that is not an IBrand, leaves the current brand
            // unchanged.
            if( selectedBrandObject is not IBrand selectedBrand ) return;

            Filter!.Brand = selectedBrand;
        }

        public IMvxCommand SelectCategoryCommand => new MvxCommand( SelectCategory );
        public async void SelectCategory()
        {
            if( !CategoriesAvailable ) return;

            // Categories are ordered by SortOrderHelper before being wrapped as selection items.
            var selectedCategoryObject = await DialogHelper.PerformCustomDialogAsync( SortOrderHelper.SortProductCategories( Categories! ).Select( d => new SelectionDialogItem( d ) ) );
            if( selectedCategoryObject is not ProductCategory selectedCategory ) return;

            Filter!.Category = selectedCategory;
        }

        public IMvxCommand ChangeAgeGroupCommand => new MvxCommand( ChangeAgeGroup );
        public async void ChangeAgeGroup()
        {
            // The range dialog starts from the current minimum and maximum age groups.
            var ageGroupRangeDialogVMParameters = new AgeGroupRangeDialogVMParameters( Filter!.MinAgeGroup, Filter!.MaxAgeGroup );
            var accepted = await _navigationService.Navigate<AgeGroupRangeDialogViewModel, AgeGroupRangeDialogVMParameters>( ageGroupRangeDialogVMParameters );

            // A dismissed or declined range dialog leaves both bounds unchanged.
            if( !accepted ) return;

            AgeGroup? minAgeGroup = ageGroupRangeDialogVMParameters.ResultMinAgeGroup;
            AgeGroup? maxAgeGroup = ageGroupRangeDialogVMParameters.ResultMaxAgeGroup;

            // Both bounds must be present; if either is null neither is applied, so minimum and
            // maximum always change together.
            if( minAgeGroup is null || maxAgeGroup is null ) return;

            Filter.MinAgeGroup = minAgeGroup.Value;
            Filter.MaxAgeGroup = maxAgeGroup.Value;
        }
    }
}
