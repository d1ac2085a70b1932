/*
 * A dialog view model that shows the products passed in its parameters, lets the user narrow them
 * with a filter dialog, pick some, or add a custom product through a form dialog. Prepare must run
 * first: it stores the parameters, copies the product list and sets the starting filter, and
 * Brands reads through those parameters. ViewAppeared and every filter change rebuild
 * FilteredProducts from the full ProductList with CurrentFilter. Results go back through the
 * shared parameters object: Accept writes SelectedProducts, and manual adds go into AddedProducts
 * and DefaultProducts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using CALLAREL.DataModel.Entities;
using JALDATIX.Standard.Services;
using System.Timers;
using CALLAREL.Standard.Helpers;
using CALLAREL.Standard.Services;
using Microsoft.Extensions.Logging;
using MvvmCross;
using MvvmCross.Navigation;
using CALLAREL.Standard.Definitions.Enums;
using CALLAREL.DataModel.Filters;
using CALLAREL.DataModel.Definitions.Enums;
using System.Collections;

using CALLAREL.Localization;
using System.Windows;
using CALLAREL.Standard.Definitions;
using JALDATIX.ProbeFramework;


namespace CALLAREL.Standard.ViewModels
{
    public class ProductSelectionDialogViewModel : MvxViewModel<ProductSelectionDialogVMParameters>
    {
        private readonly IMvxNavigationService _navigationService;
        private INotificationService _notificationService = null!;

        private ISCSDialogService _dialogService = null!;

        private ProductSelectionDialogVMParameters _parameters = null!;
        public ProductSelectionDialogVMParameters Parameters
        {
            get => _parameters;
            set => SetProperty(ref _parameters, value);
        }


        /// <summary>
        /// Reads through Parameters, so it is only valid after Prepare has run.
        /// </summary>
        public IEnumerable<EBrandBase> Brands => Parameters.Brands;

        public bool BrandsAvailable => Brands != null && Brands.Any();

        private IEnumerable<EProductBase> _productList = null!;
        public IEnumerable<EProductBase> ProductList {
            get => _productList;
            set => SetProperty(ref _productList, value);
        }

        private IEnumerable<EProductBase> _filteredProductList = null!;
        public IEnumerable<EProductBase> FilteredProducts
        {
            get => _filteredProductList;
            set => SetProperty(ref _filteredProductList, value);
        }

        private IEnumerable<EProductBase> _selectedProducts = null!;
        public IEnumerable<EProductBase> SelectedProducts
        {
            get => _selectedProducts;
            set
            {
                SetProperty(ref _selectedProducts, value);
                // HasSelectedProducts is computed from this list, so its change notice must be
                // raised here by hand.
                RaisePropertyChanged(() => HasSelectedProducts);
            }
        }
        public bool HasSelectedProducts => SelectedProducts != null && SelectedProducts.Any();

        
        private EProductBaseFilter _currentFilter = null!;
        
        public EProductBaseFilter CurrentFilter { 
            get => _currentFilter; 
            set => SetProperty(ref _currentFilter, value);
        }
        


        public IMvxCommand CloseCommand => new MvxCommand(Close);
        public async void Close() => await _navigationService.Close(this);

        

        public IMvxCommand AcceptCommand => new MvxCommand(Accept);
        /// <summary>
        /// The caller reads the choice from the same parameters object after the dialog closes;
        /// Close does not copy the selection.
        /// </summary>
        public async void Accept()
        {
            Parameters.SelectedProducts = SelectedProducts;

            await _navigationService.Close(this);
        }


        public IMvxCommand FilterCommand => new MvxCommand(() => Filter());
        /// <summary>
        /// With the dialog, the current filter and brands are handed over, and the filter changes
        /// only if the dialog returns true with a non-null ResultFilter. Without it, the current
        /// filter is simply applied again.
        /// </summary>
        public async void Filter(bool useDialog = true)
        {
            if (useDialog)
            {
                ProductFilterDialogVMParameters parameters = new ProductFilterDialogVMParameters(this.CurrentFilter, Brands, null);

                bool result = await this._navigationService.Navigate<ProductFilterDialogViewModel, ProductFilterDialogVMParameters>(parameters);

                if (result)
                {
                    if (parameters.ResultFilter != null)
                    {
                        CurrentFilter = parameters.ResultFilter;

                        // The filter always runs on the full ProductList, not on the last filtered
                        // result, so a looser filter brings products back.
                        var filteredList = CurrentFilter.Apply(ProductList);

                        if (filteredList.Any())
                            FilteredProducts = filteredList;
                        else
                            FilteredProducts = new List<EProductBase>();
                    }
                }
            }
            else
            {
                FilteredProducts = CurrentFilter.Apply(ProductList);
            }
        }

        public IMvxCommand AddManuallyCommand => new MvxCommand(AddManually);
        /// <summary>
        /// Builds an empty product with a custom brand, opens the product form, and on success
        /// registers the result in three places before filtering again.
        /// </summary>
        private async void AddManually()
        {
            var product = new EProduct();

            product.SetBrand(new EBrand()
            {
                Name = Constants.CUSTOM_PRODUCT_SUFFIX + " " + UIText.Label_Custom,
            });

            //category from filter
            if (CurrentFilter.Category.Setting != null)
            {
                product.Categories.Add(CurrentFilter.Category.Setting.Value);
            }

            TempProductFormDialogVMParameters parameters = new TempProductFormDialogVMParameters(product);

            bool result = await this._navigationService.Navigate<TempProductFormDialogViewModel, TempProductFormDialogVMParameters>(parameters);

            if (result)
            {
                var addedProduct = parameters.ResultProduct;
                if (addedProduct == null) return;

                Parameters.AddedProducts.Add(addedProduct);

                // DefaultProducts may be null; a new list is built and assigned back, so the
                // caller sees a new sequence rather than an edited one.
                var defProducts = Parameters.DefaultProducts?.ToList() ?? new List<EProductBase>();
                defProducts.Add(addedProduct);
                Parameters.DefaultProducts = defProducts;

                // Append yields a new sequence, so assigning it makes SetProperty see a change and
                // notify the view.
                ProductList = ProductList.Append(addedProduct);

                await RaisePropertyChanged(() => ProductList);

                // Filtering again shows the added product only if it passes CurrentFilter.
                Filter(false);
            }

            
        }

        public ProductSelectionDialogViewModel(IMvxNavigationService navigationService)
        {
            _navigationService = navigationService ?? throw new ArgumentNullException(nameof(navigationService));

        }

        public override void Prepare(ProductSelectionDialogVMParameters parameters)
        {
            Parameters = parameters;

            // ToList takes a snapshot, so later Append calls build on this copy and not on the
            // caller's sequence.
            ProductList = parameters.Products.ToList();

            // With no filter given, an empty filter object is used, so CurrentFilter is never null
            // after Prepare.
            if(parameters.Filter != null)
                CurrentFilter = parameters.Filter;
            else
                CurrentFilter = new EProductBaseFilter();

            _dialogService = Mvx.IoCProvider.Resolve<ISCSDialogService>();

        }

        public override Task Initialize()
        {
            return base.Initialize();
        }

        public override void ViewAppeared()
        {
            base.ViewAppeared();

            
            // Running the filter each time the view appears fills FilteredProducts at first
            // display, since Prepare leaves it unset.
            Filter(false);
        }

    }
}
