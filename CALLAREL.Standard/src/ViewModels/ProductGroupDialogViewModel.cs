/*
 * Shows one product group in a dialog and lets the user add products to it. Prepare sorts the
 * group passed in the parameters and stores it. Two commands open further dialogs through the
 * navigation service: one picks from the group's additional products, the other fills in a form
 * for a new product. Products coming back from either dialog are added straight to that same group
 * object, so the caller holding the parameters sees them. Close and Accept both only close the
 * dialog.
 */
using MvvmCross.ViewModels;
using CALLAREL.Standard.Evaluators;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using System.Threading.Tasks;
using System.Linq;
using JALDATIX.Standard.Services;
using CALLAREL.Standard.Services;
using System;

namespace CALLAREL.Standard.ViewModels
{
    public class ProductGroupDialogViewModel : MvxViewModel<ProductGroupDialogVMParameters>
    {
        readonly IMvxNavigationService _navigationService;
        INotificationService _notificationService;
        readonly ISCSDialogService _dialogService;

        private ProductGroupDialogVMParameters _parameters;
        public ProductGroupDialogVMParameters Parameters
        {
            get => _parameters;
            set => SetProperty(ref _parameters, value);
        }

        private ProductGroup _productGroup;
        public ProductGroup ProductGroup
        {
            get => _productGroup;
            set
            {
                SetProperty(ref _productGroup, value);
                // HasAdditionalProducts is derived from ProductGroup, so its change is raised here
                // to keep bindings in step whenever the group is replaced.
                RaisePropertyChanged(() => HasAdditionalProducts);
            }
        }



        /// <summary>
        /// Reads false while no group is set, for example before Prepare has run.
        /// </summary>
        public bool HasAdditionalProducts => ProductGroup?.HasAdditionalProducts ?? false;


        public IMvxCommand CloseCommand => new MvxCommand(Close);
        public async void Close()
        {
            await _navigationService.Close(this);
        }

        public IMvxCommand AcceptCommand => new MvxCommand(Accept);
        public async void Accept()
        {
            await _navigationService.Close(this);
        }


        public IMvxCommand AddAdditionalProductsCommand => new MvxCommand(AddAdditionalProducts);
        private async void AddAdditionalProducts()
        {

            // The selection dialog gets the group's additional products and the distinct brands
            // among them. Its filter has the favorite and hidden settings at false and the
            // category set to the group's category.
            var parameters = new ProductSelectionDialogVMParameters(
                ProductGroup.AdditionalProducts,
                defaultProducts: new System.Collections.Generic.List<DataModel.Entities.EProductBase>(),
                brands: ProductGroup.AdditionalProducts.Select(c => c.Brand).Distinct(),
                filter: new DataModel.Filters.EProductBaseFilter()
                {
                    IsFavorite = new DataModel.Filters.FilterSetting<bool>(false),
                    IsHidden = new DataModel.Filters.FilterSetting<bool>(false),
                    Category = new DataModel.Filters.FilterSetting<DataModel.Definitions.Enums.ProductCategory?>(ProductGroup.Category)
                });

            // The dialog writes its choice into this parameters object, so SelectedProducts is
            // read only when navigation returns true. A null selection adds nothing.
            if (await _navigationService.Navigate<ProductSelectionDialogViewModel, ProductSelectionDialogVMParameters>(parameters))
            {
                var addedProducts = parameters.SelectedProducts;
                if (addedProducts != null)
                    ProductGroup.AddProducts(addedProducts);
            }
        }
        public IMvxCommand AddManuallyCommand => new MvxCommand(AddManually);
        private async void AddManually()
        {
            // The new product starts with the group's brand and category, so the form opens
            // prefilled to match the group.
            var product = new DataModel.Entities.EProduct();
            product.SetBrand(ProductGroup.Brand);
            product.Categories.Add(ProductGroup.Category);

            var parameters = new TempProductFormDialogVMParameters(product);
            // As with selection, ResultProduct is read back from the parameters only on a true
            // result.
            if (await _navigationService.Navigate<TempProductFormDialogViewModel, TempProductFormDialogVMParameters>(parameters))
            {
                var resultProduct = parameters.ResultProduct;
                if (resultProduct != null)
                    ProductGroup.AddProduct(resultProduct);
            }
        }
        public ProductGroupDialogViewModel(IMvxNavigationService navigationService, ISCSDialogService dialogService)
        {
            // Both services are required; a null argument fails construction at once.
            _navigationService = navigationService ?? throw new ArgumentNullException(nameof(navigationService));
            _dialogService = dialogService ?? throw new ArgumentNullException(nameof(dialogService));
        }

        public override void Prepare(ProductGroupDialogVMParameters parameters)
        {
            Parameters = parameters;
            // Sorting happens before the assignment below, so the change notification raised by
            // the setter already carries the sorted order.
            parameters.ProductGroup.SortProductsBySelection();
            ProductGroup = parameters.ProductGroup;
        }

        public override Task Initialize()
        {
            return base.Initialize();
        }

        public override void ViewAppeared()
        {
            base.ViewAppeared();
        }
    }
}
