/*
 * Drives a dialog that recommends products for a customer. Products are arranged per product
 * category, with groups from a few brands plus one extra group per category for hand-picked
 * products. When the view appears, it either restores groups carried in the parameters or loads
 * active products and runs ProductEvaluator over the takes' skin interpretations and measure
 * points. It then ranks brands, pads missing categories with empty groups and spreads leftover
 * products over the groups. AllProductGroups holds each brand's groups and CategoryProductGroups
 * the per-category view, and both are built from the same ProductGroup objects. Commands let the
 * user pick brands, add a category, edit groups, preview selected products, and accept or close.
 */
using JALDATIX.Standard.Helpers;
using EnumHelper = JALDATIX.Standard.Helpers.EnumHelper;
using JALDATIX.Standard.Mvx.ViewModels;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using CALLAREL.DataModel.Definitions.Enums;
using CALLAREL.DataModel.Entities;
using CALLAREL.DataModel.Filters;
using CALLAREL.DataModel.Repositories;
using CALLAREL.DataModel.Serializables.Product;
using CALLAREL.Localization;
using CALLAREL.Standard.Definitions.Constants;
using CALLAREL.Standard.Evaluators;
using CALLAREL.Standard.Helpers;
using CALLAREL.Standard.ViewModels.Entities.Take;
using CALLAREL.Standard.ViewModels.Serializables.MeasurementInterpretation;
using CALLAREL.Standard.ViewModels.Serializables.MeasurePoint;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using static MvvmCross.Mvx;

namespace CALLAREL.Standard.ViewModels;

public class ProductRecommendationDialogViewModel : MvxViewModel<ProductRecommendationDialogVMParameters>
{
    #region Private fields
    /// <summary>
    /// Both repositories are resolved in ViewAppeared; they stay null until then.
    /// </summary>
    private IProductRepository _productRepository;
    private IBrandRepository _brandRepository;

    /// <summary>
    /// Pseudo-brand that marks the extra "select additional" column. Lists and groups whose Brand
    /// equals this instance are kept apart from the real brands: they are never ranked or counted
    /// against a brand limit and always go last.
    /// </summary>
    private EBrandBase _additionalProductMarker = new EBrand { Name = CALLAREL.Localization.UIText.Label_SelectAdditional.ToUpper() };
    /// <summary>
    /// Categories the user added through AddCategoryCommand, or restored from groups flagged
    /// IsManualRecommendation. Membership sets the isManual flag of a category list and makes
    /// leftover products become ordinary products of a group instead of additional ones.
    /// </summary>
    private List<ProductCategory> _updatedCategories = new();

    private readonly IMvxNavigationService _navigationService;
    private ProductRecommendationDialogVMParameters _parameters;

    private IEnumerable<ProductGroupList> _allProductGroups;
    private IEnumerable<CategoryProductGroupList> _categoryProductGroups;
    private IEnumerable<EProductBase> _remainingProducts;
    private IEnumerable<EBrandBase> _availableBrands;
    #endregion

    #region Properties
    public IMvxNavigationService NavigationService => _navigationService;
    public ProductRecommendationDialogVMParameters Parameters { get => _parameters; set => SetProperty(ref _parameters, value); }
    /// <summary>
    /// Computed across every group of every shown category, and 0 while no groups exist. It raises
    /// no change notification itself, so code that alters a selection raises NumberSelectedProducts
    /// explicitly.
    /// </summary>
    public int NumberSelectedProducts => CategoryProductGroups?.SelectMany(i => i.Groups).Sum(i => i.NumberSelectedProducts) ?? 0;
    public IEnumerable<ProductGroupList> AllProductGroups { get => _allProductGroups; set => SetProperty(ref _allProductGroups, value); }
    /// <summary>
    /// CurrentCategories is derived from this list, so its change is raised together with it.
    /// </summary>
    public IEnumerable<CategoryProductGroupList> CategoryProductGroups { get => _categoryProductGroups; set { SetProperty(ref _categoryProductGroups, value); RaisePropertyChanged(nameof(CurrentCategories)); } }
    public IEnumerable<EProductBase> RemainingProducts { get => _remainingProducts; set => SetProperty(ref _remainingProducts, value); }

    /// <summary>
    /// Null while CategoryProductGroups is null; AddCategoryCommand checks for that before using
    /// it.
    /// </summary>
    public IEnumerable<ProductCategory> CurrentCategories => CategoryProductGroups?.Select(i => i.Category);
    /// <summary>
    /// BrandsAvailable depends on this list, so its change is raised here too.
    /// </summary>
    public IEnumerable<EBrandBase> AvailableBrands { get => _availableBrands; set { SetProperty(ref _availableBrands, value); RaisePropertyChanged(() => BrandsAvailable); } }
    public bool BrandsAvailable => AvailableBrands?.Any() ?? false;
    #endregion

    #region Commands
    /// <summary>
    /// Each access of a command property builds a new MvxCommand instance. Closing here does not
    /// write any result into Parameters, unlike AcceptCommand.
    /// </summary>
    public IMvxCommand CloseCommand => new MvxCommand(async () =>
        {
            // With nothing selected, the user must confirm before the dialog closes; declining
            // keeps it open.
            if (NumberSelectedProducts == 0)
            {
                var confirmed = await DialogHelper.PerformYesNoDialogAsync(StatusMessages.Text_NotSelectedAnyProducts + "\n" +
                                                                          StatusMessages.Text_ContinueQuestion);

                if (confirmed == false)
                {
                    return;
                }
            }

            await _navigationService.Close(this);
        });

    /// <summary>
    /// Snapshots the three collections into lists and stores them on the parameter object given to
    /// Prepare, so the caller can read the results after the dialog closes.
    /// </summary>
    public IMvxCommand AcceptCommand => new MvxCommand(async () =>
        {
            var allProductGroupList = AllProductGroups.ToList();
            var productGroupList = CategoryProductGroups.ToList();
            var remainingProductList = RemainingProducts.ToList();

            Parameters.ResultAllCategorizedProductGroups = allProductGroupList;
            Parameters.ResultCategorizedProductGroups = productGroupList;
            Parameters.RemainingProducts = remainingProductList;

            await _navigationService.Close(this);
        });

    /// <summary>
    /// Lets the user choose which brands fill the category columns, then rebuilds the per-category
    /// view from AllProductGroups.
    /// </summary>
    public IMvxCommand ChangeBrandsCommand => new MvxCommand(async () =>
        {
            // All brands sorted by name descending, and separately the brands currently visible.
            // The marker pseudo-brand is removed from both so it cannot be chosen.
            var orderedBrands = AllProductGroups.Select(i => i.Brand).Distinct().OrderByDescending(i => i.Name).ToList();
            var brandsWithProducts = CategoryProductGroups.SelectMany(i => i.Groups).Select(i => i.Brand).Distinct().ToList();
            orderedBrands.Remove(_additionalProductMarker);
            brandsWithProducts.Remove(_additionalProductMarker);
            string label = string.Format(CALLAREL.Localization.UIText.FormatLabel_Select, CALLAREL.Localization.UIText.Label_Brands);
            // A null result means the dialog was cancelled, and the view then stays unchanged.
            var result = await DialogHelper.PerformMultiSelectionDialogAsync(orderedBrands, brandsWithProducts, 1, 3, label, SelectionStructure.Wrap);

            if (result is null)
                return;

            // Chosen brands come first, in the order the dialog returned them, followed by the
            // unchosen ones. If a chosen brand has no group for a category, the next brand in this
            // order fills the slot.
            var sortedBrands = new List<EBrandBase>();
            sortedBrands.AddRange(result);
            sortedBrands.AddRange(orderedBrands.Except(result));

            // Each category keeps at most as many brand groups as brands were chosen. For example,
            // choosing two brands gives two brand groups per category, plus the marker group
            // appended after them.
            var maxNumberOfProductGroups = result.Count();

            var categories = AllProductGroups.SelectMany(i => i.Groups).Select(i => i.Category).Distinct();

            // The second argument is a brand list, so this calls the overload that reorders lists
            // by brand, not the one that pads categories.
            var allProductGroups = TransformProductGroups(AllProductGroups, sortedBrands);

            var reportGroups = TransformReportGroups(allProductGroups, categories, maxNumberOfProductGroups);

            CategoryProductGroups = reportGroups;
            // Additional products are cleared first so that redistributing RemainingProducts does
            // not pile onto what a previous rebuild set. The return value of the next call is not
            // needed, because it acts on the group objects held by reportGroups.
            RemoveAdditionalProductsFromProducts();
            RemoveManuallySetProductsFromProducts(reportGroups, RemainingProducts);
        });

    /// <summary>
    /// Offers only categories not yet shown. When all enum values are already present, it returns
    /// without opening a dialog.
    /// </summary>
    public IMvxCommand AddCategoryCommand => new MvxCommand(async () =>
        {
            var possibleProductCategories = EnumHelper.GetAllValues<ProductCategory>();
            if (CurrentCategories != null)
                possibleProductCategories = possibleProductCategories.Except(CurrentCategories);
            if (!possibleProductCategories.Any())
                return;

            var items = possibleProductCategories.Select(i => new SelectionDialogItem(i));
            var result = await DialogHelper.PerformCustomDialogAsync(items, null, null, true, true, SelectionStructure.Stack);

            // Any result other than a ProductCategory, such as a cancelled dialog, leaves
            // everything unchanged.
            if (result is not ProductCategory category)
                return;

            // Recording the category makes it manual: its list gets isManual set, and leftover
            // products are added to its groups as regular products.
            _updatedCategories.Add(category);

            foreach (var item in AllProductGroups)
            {
                // Every brand list, including the marker list, gets an inactive, deletable group
                // for the new category.
                var additionalGroup = new ProductGroup(category, item.Brand, isActive: false, canDelete: true);
                if (additionalGroup.Brand.Equals(_additionalProductMarker))
                {
                    additionalGroup.Deactivate();
                }
                item.AddGroup(additionalGroup);
            }

            var newCategories = AllProductGroups.SelectMany(i => i.Groups).Select(i => i.Category).Distinct();
            var allExistingBrands = AllProductGroups.Select(i => i.Brand).Distinct().OrderByDescending(i => i.Name).ToList();
            var brandsWithProducts = CategoryProductGroups.SelectMany(i => i.Groups).Select(i => i.Brand).Distinct().ToList();
            allExistingBrands.Remove(_additionalProductMarker);
            brandsWithProducts.Remove(_additionalProductMarker);
            // Brands already visible keep their current order and come first; the other brands
            // follow in name-descending order. Up to three groups per category are then shown.
            var sortedBrands = new List<EBrandBase>();
            sortedBrands.AddRange(brandsWithProducts);
            sortedBrands.AddRange(allExistingBrands.Except(brandsWithProducts));

            var allProductGroups = TransformProductGroups(AllProductGroups, sortedBrands);
            var reportGroups = TransformReportGroups(allProductGroups, newCategories, 3);
            CategoryProductGroups = reportGroups;
            RemoveAdditionalProductsFromProducts();
            RemoveManuallySetProductsFromProducts(reportGroups, RemainingProducts);
        });

    /// <summary>
    /// Does nothing until at least one product is selected.
    /// </summary>
    public IMvxCommand ShowProductPackageCommand => new MvxCommand(async () =>
        {
            if (NumberSelectedProducts <= 0)
                return;

            var groups = TransformReportGroups(CategoryProductGroups);
            var parameters = new ShowProductReportGroupsDialogVMParameters(groups);
            await _navigationService.Navigate<ShowProductReportGroupsDialogViewModel, ShowProductReportGroupsDialogVMParameters>(parameters);
        });

    /// <summary>
    /// Builds one report group per category from the selected products of all its groups.
    /// Categories with no selected product are left out, so the result may be empty.
    /// </summary>
    private IEnumerable<ProductReportGroup> TransformReportGroups(IEnumerable<CategoryProductGroupList> reportGroupList)
    {
        var result = new List<ProductReportGroup>();

        foreach (var categoryReportGroup in reportGroupList)
        {
            var productList = categoryReportGroup.Groups.SelectMany(i => i.SelectedProducts);
            if (productList.Any())
            {
                var productReportGroup = new ProductReportGroup(categoryReportGroup.Category, productList);
                result.Add(productReportGroup);
            }
        }

        return result;
    }

    /// <summary>
    /// The parameter is the tapped item; anything that is not a ProductGroup is ignored.
    /// </summary>
    public IMvxCommand ProductGroupSelectedCommand => new MvxCommand<object>(async (o) =>
    {
        if (o is not ProductGroup productGroup)
            return;
        // A real brand group opens its own editing dialog. The selection count is raised
        // afterwards because the selection may have changed there.
        if (productGroup.Brand != _additionalProductMarker)
        {
            var parameters = new ProductGroupDialogVMParameters(productGroup);
            await _navigationService.Navigate<ProductGroupDialogViewModel, ProductGroupDialogVMParameters>(parameters);
            await RaisePropertyChanged(() => NumberSelectedProducts);
        }
        else
        {
            // The marker group instead opens a product picker limited to this category, excluding
            // products flagged as favourite or hidden.
            var filter = new EProductBaseFilter
            {
                IsFavorite = new(false),
                IsHidden = new(false),
                Category = new(productGroup.Category)
            };

            var availableBrands = productGroup.Products.Select(i => i.Brand).Distinct();

            var parameters = new ProductSelectionDialogVMParameters(productGroup.Products, productGroup.SelectedProducts, availableBrands, filter);
            var result = await _navigationService.Navigate<ProductSelectionDialogViewModel, ProductSelectionDialogVMParameters>(parameters);

            // A false navigation result means the picker was dismissed, and the group stays
            // unchanged.
            if (!result)
                return;
            var addedProducts = parameters.AddedProducts;
            if (addedProducts.Any())
            {
                productGroup.AddProducts(addedProducts, false);
            }

            // Products added in the picker are appended first. A null selection then leaves the
            // existing selection as it was.
            var newSelectedProducts = parameters.SelectedProducts;

            if (newSelectedProducts is null)
                return;

            productGroup.SelectProducts(newSelectedProducts);

            // The group is active exactly when it has at least one selected product, so clearing
            // all selections deactivates it.
            if (productGroup.NumberSelectedProducts == 0)
            {
                productGroup.Deactivate();
            }
            else
            {
                productGroup.Activate();
            }
            await RaisePropertyChanged(() => NumberSelectedProducts);
        }
    });
    #endregion

    #region ctr
    public ProductRecommendationDialogViewModel(IMvxNavigationService navigationService)
    {
        _navigationService = navigationService ?? throw new ArgumentNullException(nameof(navigationService));
    }
    #endregion

    #region Functions
    /// <summary>
    /// Only stores the parameters; all loading happens in ViewAppeared.
    /// </summary>
    public override void Prepare(ProductRecommendationDialogVMParameters parameters)
    {
        Parameters = parameters;
    }

    public override Task Initialize()
    {
        return base.Initialize();
    }

    /// <summary>
    /// This is async void, so exceptions are not observed by a caller. The busy dialog is shown
    /// first and closed at the end, also when a step throws; such exceptions are shown as an error.
    /// </summary>
    public override async void ViewAppeared()
    {
        base.ViewAppeared();
        IoCProvider.Resolve<CALLAREL.Standard.Services.ISCSDialogService>()
            .ShowBusyDialog(UIText.Label_PleaseWait);
        try
        {
        _productRepository = IoCProvider.Resolve<CALLAREL.DataModel.Services.IProductDatabaseService>()
                                        .RepositoryFactory
                                        .ProductRepository;
        _brandRepository = IoCProvider.Resolve<CALLAREL.DataModel.Services.IProductDatabaseService>()
                                      .RepositoryFactory
                                      .BrandRepository;
        // Groups carried in the parameters are reused instead of recomputed. The manual categories
        // are rebuilt from the IsManualRecommendation flags so later rebuilds treat them the same
        // way again.
        if (Parameters.AllProductGroups != null && Parameters.CategorizedProductGroups != null)
        {
            AllProductGroups = Parameters.AllProductGroups;
            CategoryProductGroups = Parameters.CategorizedProductGroups;
            RemainingProducts = Parameters.RemainingProducts;
            _updatedCategories = CategoryProductGroups.Where(i => i.IsManualRecommendation).Select(i => i.Category).ToList();
            await RaisePropertyChanged(() => NumberSelectedProducts);
        }
        else
        {
            // The fresh path loads only active products and derives the category set from the
            // analysis type. A null Parameters or Takes throws, and the catch below reports it.
            var allProducts = await _productRepository.GetOnlyActiveAsync(_brandRepository);

            var takes = Parameters.Takes;
            var productCategories = GetProductCategories(Parameters.AnalysisType);
            await CalculateProductGroups(allProducts, takes, productCategories);
        }
        }
        catch (Exception ex)
        {
            IoCProvider.Resolve<JALDATIX.Standard.Services.INotificationService>()
                .ShowNotification(JALDATIX.Standard.Services.NotificationSeverity.Error, StatusMessages.Text_Error + " | " + ex.Message, 5);
        }
        finally
        {
        IoCProvider.Resolve<CALLAREL.Standard.Services.ISCSDialogService>()
            .CloseBusyDialog();
        }
    }

    /// <summary>
    /// Nothing is computed when takes is null, and the group properties then keep their previous
    /// values.
    /// </summary>
    private async Task CalculateProductGroups(IEnumerable<EProductBase> allAvailableProducts, IEnumerable<SkinAnalysisETakeViewModelBase> takes, IEnumerable<ProductCategory> productCategories)
    {
        var skinConcerns = Parameters.SkinConcerns;
        var subject = Parameters.Customer;

        if (takes != null)
        {
            // A take with a combined interpretation contributes only that one; otherwise all of
            // its current interpretations are used. Union also drops duplicates.
            var singleTakesInterpretations = takes.Where(i => i.CombinedInterpretation == null)
                .SelectMany(i => i.CurrentInterpretations);
            var combinedTakesInterpretations = takes.Where(i => i.CombinedInterpretation != null)
                .Select(i => i.CombinedInterpretation);

            // Keeps interpretations that have a value, are not the Undefined skin type and whose
            // current interpretation is a SkinTypeInterpretationRange.
            var interpretations = singleTakesInterpretations.Union(combinedTakesInterpretations)
                .Where(i => !(i.Identifier is SkinTypeInterpretation identifier && identifier == SkinTypeInterpretation.Undefined) && i.Value != null)
                .Where(i => i.CurrentInterpretation is SkinTypeInterpretationRange)
                .Select(i => (SkinTypeInterpretationRange) i.CurrentInterpretation).Distinct();

            var measurePoints = takes.SelectMany(i => i.MeasurePoints).Select(i => i.PhysicalMeasurePoint).Distinct();

            // The rule gets the requested categories and the number 3, the same limit later used
            // for groups per category.
            var productEvaluationRule = new ProductEvaluationRule(productCategories, 3);
            var productEvaluator = new ProductEvaluator(productEvaluationRule);

            var calculatedProductGroups = await productEvaluator.EvaluateAsync(allAvailableProducts, subject.ESubject, interpretations, skinConcerns, measurePoints);

            // Products the evaluator did not place in any group are kept here and later handed out
            // to groups as additional products.
            RemainingProducts = productEvaluator.RemainingProducts;

            AvailableBrands = calculatedProductGroups.Select(i => i.Brand).Distinct();
            // Runs in order: drop groups of categories that have no products anywhere, narrow the
            // categories to those products actually carry, then pad each brand with empty groups
            // for those categories.
            var filledProductGroups = RemoveEmptyProductGroups(calculatedProductGroups, productCategories);
            var transformedProductCategories = TransformProductCategoriesIfNeccesary(filledProductGroups, productCategories);

            // The categories overload runs here and pads groups without changing their order, so
            // AllProductGroups keeps the evaluator's brand order. Only CategoryProductGroups is
            // ranked by points.
            var productGroupsSortedByBrands = TransformProductGroups(filledProductGroups, transformedProductCategories);
            var unorderedProductCategoryGroups = new List<ProductGroupList>(productGroupsSortedByBrands);
            // Adds the marker list with one active group per category for hand-picked products.
            var otherProductGroup = CreateOtherProductGroup(transformedProductCategories);
            unorderedProductCategoryGroups.Add(otherProductGroup);

            var combinedProductGroups = RemoveOrderbyProductGroups(unorderedProductCategoryGroups);

            var categorisedReportGroups = TransformReportGroups(combinedProductGroups, transformedProductCategories, 3);
            categorisedReportGroups = RemoveManuallySetProductsFromProducts(categorisedReportGroups, RemainingProducts);
            AllProductGroups = unorderedProductCategoryGroups;
            CategoryProductGroups = categorisedReportGroups;

            await RaisePropertyChanged(() => NumberSelectedProducts);
        }
    }

    /// <summary>
    /// Maps the analysis type to the categories to recommend. Face and body measurements take their
    /// categories from the measure points of the takes. A null or unlisted type gets every
    /// ProductCategory value.
    /// </summary>
    private IEnumerable<ProductCategory> GetProductCategories(AnalysisType? analysisType)
    {
        return analysisType switch
        {
            AnalysisType.FacialSkinTour => ApplicationConstants.FACIALSKINTOUR_PRODUCT_CATEGORIES,
            AnalysisType.FaceBodyMeasurements => ProductCategoryHelper.GetFaceBodyCategoriesBySkinAreas(Parameters.Takes.SelectMany(i => i.MeasurePoints).Select(i => i.PhysicalMeasurePoint)),
            AnalysisType.SunProtection => ApplicationConstants.SUNPROTECTIONCOUNSELLING_PRODUCT_CATEGORIES,
            AnalysisType.Porphyrine => ApplicationConstants.VISIOPOR_PRODUCT_CATEGORIES,
            AnalysisType.Visioface => ApplicationConstants.VISIOFACE_PRODUCT_CATEGORIES,
            AnalysisType.Hair => ApplicationConstants.HAIRANALYSIS_PRODUCT_CATEGORIES,
            _ => EnumHelper.GetAllValues<ProductCategory>()
        };
    }

    /// <summary>
    /// Gives every brand list a group for each category that has products in any list. For example,
    /// if brand A has Cleanser and Cream and brand B only Cream, B gets an empty, inactive Cleanser
    /// group. The lists are changed in place.
    /// </summary>
    private IEnumerable<ProductGroupList> TransformProductGroups(IEnumerable<ProductGroupList> coll, IEnumerable<ProductCategory> categories)
    {
        var productGroupLists = coll.ToList();

        foreach (var productGroupList in productGroupLists)
        {
            foreach (var category in categories)
            {
                var categoryHasProducts = productGroupLists.SelectMany(i => i.Groups).Where(i => i.Category == category).SelectMany(i => i.Products).Any();
                if (categoryHasProducts && !productGroupList.Groups.Select(i => i.Category).Contains(category))
                {
                    var groups = productGroupList.Groups.ToList();
                    groups.Add(new ProductGroup(category, productGroupList.Brand, isActive: false, canDelete: true));
                    productGroupList.SetGroups(groups);
                }
            }
        }

        return productGroupLists;
    }

    /// <summary>
    /// For each requested category with no product in any list, removes the first group of that
    /// category found in each list. Categories that have products are left untouched.
    /// </summary>
    private IEnumerable<ProductGroupList> RemoveEmptyProductGroups(IEnumerable<ProductGroupList> coll, IEnumerable<ProductCategory> categories)
    {
        var productGroupLists = coll.ToList();

        foreach (var category in categories)
        {
            var categoryHasProducts = productGroupLists.SelectMany(i => i.Groups).Where(i => i.Category == category).SelectMany(i => i.Products).Any();
            if (categoryHasProducts)
                continue;

            foreach (var productGroupList in productGroupLists)
            {
                var emptyGroup = productGroupList.Groups.FirstOrDefault(i => i.Category == category);
                if (emptyGroup is not null)
                {
                    productGroupList.Groups.Remove(emptyGroup);
                }
            }
        }

        return productGroupLists;
    }

    /// <summary>
    /// Returns the categories carried by the grouped products, restricted to the requested ones and
    /// without duplicates. The query is deferred, so each enumeration runs it again over the
    /// current groups.
    /// </summary>
    private IEnumerable<ProductCategory> TransformProductCategoriesIfNeccesary(IEnumerable<ProductGroupList> coll, IEnumerable<ProductCategory> productCategories)
    {
        return coll.SelectMany(i => i.Groups)
            .SelectMany(i => i.Products)
            .SelectMany(i => i.Categories)
            .Where(i => productCategories.Contains(i))
            .Distinct();
    }

    private ProductGroupList CreateOtherProductGroup(IEnumerable<ProductCategory> productCategories)
    {
        var groups = productCategories.Select(TransformProductCategoryGroup);
        return new ProductGroupList(_additionalProductMarker, groups);
    }

    /// <summary>
    /// Ranks brand lists by TotalPoints, highest first, and appends marker lists last. For example,
    /// brand A with 12 points and brand B with 20 gives B, A, then the marker list.
    /// </summary>
    private List<ProductGroupList> RemoveOrderbyProductGroups(IEnumerable<ProductGroupList> coll)
    {
        var additionalProductMarkers = coll.Where(i => i.Brand.Equals(_additionalProductMarker));

        var result = coll.Except(additionalProductMarkers).OrderByDescending(i => i.TotalPoints).ToList();
        foreach (var group in additionalProductMarkers)
        {
            result.Add(group);
        }

        return result;
    }

    /// <summary>
    /// Orders brand lists by the given brand sequence and drops lists whose brand is not in it;
    /// marker lists always come last. The callers pass every existing brand, so none are dropped
    /// there.
    /// </summary>
    private List<ProductGroupList> TransformProductGroups(IEnumerable<ProductGroupList> coll, IEnumerable<EBrandBase> brands)
    {
        var additionalProductMarkers = coll.Where(i => i.Brand.Equals(_additionalProductMarker));

        var reorderProductCategories = coll.Except(additionalProductMarkers).ToList();

        var reorderedList = new List<ProductGroupList>();

        foreach (var brand in brands)
        {
            var productGroupsPerBrand = reorderProductCategories.Where(i => i.Brand.Equals(brand));

            reorderedList.AddRange(productGroupsPerBrand);
        }

        foreach (var item in additionalProductMarkers)
        {
            reorderedList.Add(item);
        }

        return reorderedList;
    }

    /// <summary>
    /// Hands out the products in availableProducts to the shown groups. With no products, the list
    /// comes back unchanged.
    /// </summary>
    private List<CategoryProductGroupList> RemoveManuallySetProductsFromProducts(IEnumerable<CategoryProductGroupList> categoryGroupList, IEnumerable<EProductBase> availableProducts)
    {
        var reducedCategoryProductGroupLists = categoryGroupList.ToList();
        if(availableProducts is null || !availableProducts.Any())
        {
            return reducedCategoryProductGroupLists;
        }

        foreach (var productGroup in reducedCategoryProductGroupLists.SelectMany(i => i.Groups).ToList())
        {
            // The products offered to a group match both its brand and its category.
            var products = availableProducts.Where(i => i.Brand.Equals(productGroup.Brand)).Where(i => i.Categories.Contains(productGroup.Category));
            if (products.Any())
            {
                // Manual categories get these products as regular products; others get them only
                // as additional products, which are cleared on every rebuild.
                if (_updatedCategories.Contains(productGroup.Category))
                {
                    productGroup.AddProducts(products, false);
                }
                else
                {
                    productGroup.SetAdditionalProducts(products);
                }
            }

        }
        // Each category's marker group then receives that category's leftover products, except
        // those already in the Products of any group of the category.
        foreach (var reportGroup in reducedCategoryProductGroupLists)
        {
            var additionalProductGroup = reportGroup.Groups.Where(i => i.Brand.Equals(_additionalProductMarker)).FirstOrDefault();

            if (additionalProductGroup is not null)
            {
                var remainingProducts = availableProducts.Where(i => i.Categories.Contains(reportGroup.Category));
                var otherProducts = reportGroup.Groups.SelectMany(i=>i.Products);
                var exceptProducts = remainingProducts.Except(otherProducts);
                additionalProductGroup.AddProducts(exceptProducts, false);
            }
        }
        return reducedCategoryProductGroupLists;
    }

    /// <summary>
    /// Clears additional products on every group of every brand list, including groups not
    /// currently shown.
    /// </summary>
    private void RemoveAdditionalProductsFromProducts()
    {
        var additionalProductGroups = AllProductGroups.SelectMany(i => i.Groups);
        foreach (var productGroup in additionalProductGroups.ToList())
        {
            productGroup.ResetAdditionalProducts();
        }
    }

    /// <summary>
    /// For each category in the helper's sort order, takes from each list its first group of that
    /// category, in list order, and keeps the first maxGroupsPerCategory of them. The marker group
    /// is then appended unless the cut already includes it. For example, with lists B, A, C and the
    /// marker list and a limit of 3, the result is B, A, C plus the marker group: four groups.
    /// </summary>
    private IEnumerable<CategoryProductGroupList> TransformReportGroups(IEnumerable<ProductGroupList> coll, IEnumerable<ProductCategory> categories, int maxGroupsPerCategory)
    {
        var mappedReportGroups = coll.Where(CheckAdditionProductMarker);

        var orderedProductCategory = SortOrderHelper.SortProductCategories(categories);
        var processedReportGroup = new List<CategoryProductGroupList>();
        foreach (var category in orderedProductCategory)
        {
            var collectedGroups = new List<ProductGroup>();
            foreach (var pg in coll)
            {
                var reportGroup = pg.Groups.FirstOrDefault(i => i.Category == category);
                if (reportGroup is not null)
                {
                    collectedGroups.Add(reportGroup);
                }
            }

            // Manual categories are flagged so that a later restore in ViewAppeared can rebuild
            // _updatedCategories.
            var isManual = _updatedCategories.Contains(category);
            var categoryProductGroupList = new CategoryProductGroupList(category, collectedGroups.Take(maxGroupsPerCategory), isManual);

            var additionalProductGroup = mappedReportGroups.SelectMany(i => i.Groups).FirstOrDefault(i => i.Category == category);

            if (additionalProductGroup is not null && !categoryProductGroupList.Groups.Contains(additionalProductGroup))
            {
                categoryProductGroupList.AddGroup(additionalProductGroup);
            }
            
            processedReportGroup.Add(categoryProductGroupList);
        }


        return processedReportGroup;
    }

    private bool CheckAdditionProductMarker(ProductGroupList reportGroup)
    {
        return reportGroup.Brand.Equals(_additionalProductMarker);
    }

    private ProductGroup TransformProductCategoryGroup(ProductCategory category)
    {
        // Marker groups for hand-picked products start active, unlike the padding groups, which
        // are created inactive.
        return new ProductGroup(category, _additionalProductMarker, isActive: true);
    }
    #endregion
}
