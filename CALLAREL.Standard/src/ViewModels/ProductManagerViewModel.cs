/*
 * Backs the product database screen: it keeps every brand and product in memory, shows the
 * products that pass the current filter, and lets the user add, edit and delete them through
 * dialogs. Each save or delete is written to the repositories, confirmed by a success notification
 * and followed by a full reload through LoadAsync. Dialog results travel back in the parameter
 * objects passed to navigation; a null result means nothing is stored.
 */
using JALDATIX.Standard.Services;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using CALLAREL.DataModel.Definitions.Enums;
using CALLAREL.DataModel.Entities;
using CALLAREL.DataModel.Filters;
using CALLAREL.DataModel.Repositories;
using CALLAREL.DataModel.Services;
using CALLAREL.Localization;
using CALLAREL.Standard.Helpers;
using CALLAREL.Standard.ViewModels.Entities.Product;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CALLAREL.Standard.ViewModels
{
    /// <summary>
    /// Lists the brands and products of the product database and creates, edits and deletes them
    /// through the brand and product forms.
    /// </summary>
    public class ProductManagerViewModel : MvxViewModel
    {
        private readonly IMvxNavigationService _navigationService;
        private readonly INotificationService _notificationService;
        private readonly IBrandRepository _brandRepository;
        private readonly IProductRepository _productRepository;

        /// <summary>
        /// Unfiltered cache of every product from the last load; Products and the brand counts are
        /// derived from it, and the Filter setter re-applies filters to it without touching the
        /// database.
        /// </summary>
        private IList<EProductBase> _allProducts = new List<EProductBase>();
        private IEnumerable<EBrandViewModel> _brands;
        private IEnumerable<EProductBase> _products;
        private IEnumerable<EProductBase> _selectedProducts;
        private EProductBaseFilter _filter = new EProductBaseFilter();

        public IMvxNavigationService NavigationService => _navigationService;

        public IEnumerable<EBrandViewModel> Brands
        {
            get => _brands;
            set => SetProperty(ref _brands, value);
        }

        /// <summary>
        /// The products which pass <see cref="Filter"/>.
        /// </summary>
        public IEnumerable<EProductBase> Products
        {
            get => _products;
            set => SetProperty(ref _products, value);
        }

        public IEnumerable<EProductBase> SelectedProducts
        {
            get => _selectedProducts;
            set => SetProperty(ref _selectedProducts, value);
        }

        public EProductBaseFilter Filter
        {
            get => _filter;
            set
            {
                SetProperty(ref _filter, value);
                // Filtering runs on the cached list, and ToList fixes the result so bindings do
                // not re-run the filter on every enumeration. This runs even when the same filter
                // is assigned again.
                Products = _filter.Apply(_allProducts).ToList();
            }
        }

        /// <summary>
        /// Each read of a command property builds a new command object.
        /// </summary>
        public IMvxCommand NavigateBackCommand => new MvxCommand(async () => await _navigationService.Navigate<ApplicationSettingsViewModel>());
        public IMvxCommand NewBrandCommand => new MvxCommand(async () => await EditBrandAsync(null));
        public IMvxCommand EditBrandCommand => new MvxCommand<EBrandViewModel>(async brand => await EditBrandAsync(brand));
        public IMvxCommand DeleteBrandCommand => new MvxCommand<EBrandViewModel>(async brand => await DeleteBrandAsync(brand));
        public IMvxCommand NewProductCommand => new MvxCommand(async () => await EditProductAsync(null));
        public IMvxCommand ProductSelectedCommand => new MvxCommand<EProductBase>(async product => await EditProductAsync(product));
        public IMvxCommand DeleteSelectedProductsCommand => new MvxCommand(async () => await DeleteSelectedProductsAsync());
        public IMvxCommand FilterCommand => new MvxCommand(async () => await ChangeFilterAsync());

        public ProductManagerViewModel(IMvxNavigationService navigationService, INotificationService notificationService, IProductDatabaseService dbService)
        {
            _navigationService = navigationService ?? throw new ArgumentNullException(nameof(navigationService));
            _notificationService = notificationService ?? throw new ArgumentNullException(nameof(notificationService));
            // Only checks dbService for null; both repositories are fetched once here and kept for
            // the life of the view model.
            _ = dbService ?? throw new ArgumentNullException(nameof(dbService));
            _brandRepository = dbService.RepositoryFactory.BrandRepository;
            _productRepository = dbService.RepositoryFactory.ProductRepository;
        }

        public override async void ViewAppeared()
        {
            base.ViewAppeared();
            // Reloads every time the view appears, so returning from another screen shows current
            // data.
            await LoadAsync();
        }

        /// <summary>
        /// Reads all brands and products; each brand shows how many products it has.
        /// </summary>
        public async Task LoadAsync()
        {
            var brands = await _brandRepository.GetAllAsync();
            _allProducts = await _productRepository.GetAllAsync();

            // OfType keeps only EBrand entries, and each brand gets the number of loaded products
            // whose Brand equals it, e.g. two products of one brand give that brand 2; the count
            // scans all products once per brand.
            Brands = brands.OfType<EBrand>().Select(b => new EBrandViewModel(b, _allProducts.Count(p => b.Equals(p.Brand)))).ToList();
            Products = Filter.Apply(_allProducts).ToList();
            // The selection is cleared after every load, so items from before a save or delete are
            // no longer selected.
            SelectedProducts = Enumerable.Empty<EProductBase>();
        }

        /// <summary>
        /// Opens the brand form for a new brand (null) or a copy of the given one and stores what
        /// the form accepted.
        /// </summary>
        public async Task EditBrandAsync(EBrandViewModel brand)
        {
            var parameters = new BrandFormDialogVMParameters(brand?.EBrand);
            await _navigationService.Navigate<BrandFormDialogViewModel, BrandFormDialogVMParameters>(parameters);
            // When the form gives no result, nothing is saved, notified or reloaded.
            if (parameters.ResultBrand is null)
                return;

            // Insert or update depends on the brand argument, not on the result: null inserts with
            // SaveAsync, otherwise Updated is called on the result before UpdateAsync.
            if (brand is null)
            {
                await _brandRepository.SaveAsync(parameters.ResultBrand);
            }
            else
            {
                parameters.ResultBrand.Updated();
                await _brandRepository.UpdateAsync(parameters.ResultBrand);
            }

            _notificationService.Success(string.Format(StatusMessages.FormatText_SaveSuccess, UIText.Label_Brand));
            await LoadAsync();
        }

        /// <summary>
        /// Deletes the brand together with its products once the user agrees.
        /// </summary>
        public async Task DeleteBrandAsync(EBrandViewModel brand)
        {
            if (brand is null)
                return;

            string question = string.Format(StatusMessages.FormatText_DeleteQuestion, brand.Name);
            // The product count is added on a second line only when the brand still has products,
            // e.g. a brand with 3 products also shows that number.
            if (brand.NumberProducts > 0)
                question += Environment.NewLine + string.Format(StatusMessages.FormatText_NumberProductsInBrand, brand.NumberProducts);
            if (!await DialogHelper.PerformYesNoDialogAsync(question, StatusMessages.Text_CannotBeUndone))
                return;

            // Products of the brand are deleted before the brand itself; if the first call throws,
            // the brand stays in place.
            await _productRepository.DeleteByBrandAsync(brand.EBrand);
            await _brandRepository.DeleteAsync(brand.EBrand);

            _notificationService.Success(string.Format(StatusMessages.FormatText_DeleteSuccess, brand.Name));
            await LoadAsync();
        }

        /// <summary>
        /// Opens the product form for a new product (null) or a copy of the given one and stores
        /// what the form accepted.
        /// </summary>
        public async Task EditProductAsync(EProductBase product)
        {
            // Only an EProduct is handed to the form; the brand list comes from the loaded Brands,
            // which is null until the first LoadAsync has finished.
            var parameters = new ProductFormDialogVMParameters(product as EProduct, Brands.Select(b => (EBrandBase)b.EBrand).ToList());
            await _navigationService.Navigate<ProductFormDialogViewModel, ProductFormDialogVMParameters>(parameters);
            if (parameters.ResultProduct is null)
                return;

            // As with brands, the argument decides between SaveAsync for a new product and Updated
            // plus UpdateAsync for an existing one.
            if (product is null)
            {
                await _productRepository.SaveAsync(parameters.ResultProduct);
            }
            else
            {
                parameters.ResultProduct.Updated();
                await _productRepository.UpdateAsync(parameters.ResultProduct);
            }

            _notificationService.Success(string.Format(StatusMessages.FormatText_SaveSuccess, UIText.Label_Product));
            await LoadAsync();
        }

        public async Task DeleteSelectedProductsAsync()
        {
            // ToList takes one snapshot, so the question, the deletion and the notification all
            // use the same products; null or empty does nothing.
            var products = SelectedProducts?.ToList();
            if (products is null || !products.Any())
                return;

            // Names are joined with commas, e.g. products A and B give "A, B", and this text
            // appears in both the question and the success message.
            string names = string.Join(", ", products.Select(p => p.Name));
            if (!await DialogHelper.PerformYesNoDialogAsync(string.Format(StatusMessages.FormatText_DeleteQuestion, names), StatusMessages.Text_CannotBeUndone))
                return;

            await _productRepository.DeleteMultipleAsync(products);

            _notificationService.Success(string.Format(StatusMessages.FormatText_DeleteSuccess, names));
            await LoadAsync();
        }

        public async Task ChangeFilterAsync()
        {
            var categories = JALDATIX.Standard.Helpers.EnumHelper.GetAllValues<ProductCategory>();
            var parameters = new ProductFilterDialogVMParameters(Filter, Brands.Select(b => (EBrandBase)b.EBrand).ToList(), categories);
            await _navigationService.Navigate<ProductFilterDialogViewModel, ProductFilterDialogVMParameters>(parameters);
            // Only a non-null result replaces the filter, and assigning through Filter recomputes
            // Products from the cache without a reload.
            if (parameters.ResultFilter is not null)
                Filter = parameters.ResultFilter;
        }
    }
}
