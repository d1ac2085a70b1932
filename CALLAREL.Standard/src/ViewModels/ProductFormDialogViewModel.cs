using JALDATIX.IP.Extensions;
using JALDATIX.Standard.Extensions;
using JALDATIX.Standard.Helpers;
using EnumHelper = JALDATIX.Standard.Helpers.EnumHelper;
using JALDATIX.Standard.Mvx.ViewModels;
using JALDATIX.Standard.Services;
using MvvmCross.Base;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using Newtonsoft.Json;
using CALLAREL.DataModel.Definitions.Enums;
using CALLAREL.DataModel.Entities;
using CALLAREL.DataModel.Factories;
using CALLAREL.DataModel.Serializables.MeasurementInterpretation;
using CALLAREL.Localization;
using CALLAREL.Standard.Definitions.Enums;
using CALLAREL.Standard.Extensions;
using CALLAREL.Standard.Helpers;
using CALLAREL.Standard.Managers;
using CALLAREL.Standard.ViewModels.Entities.Product;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace CALLAREL.Standard.ViewModels
{
    public class ProductFormDialogViewModel
        : MvxViewModel<ProductFormDialogVMParameters>
    {
        #region Fields

        private readonly IMvxNavigationService _navService;
        private IFileDialogService _fileDialogService;

        // Data
        private ProductFormDialogVMParameters _parameters;
        private EProductViewModel _product;
        private IEnumerable<ProductCategory> _categories;
        private bool _isEditMode;
        private IEnumerable<ProductCategory> _availableCategories;

        #endregion Fields

        #region Properties

        #region Data

        public ProductFormDialogVMParameters Parameters
        {
            get => _parameters;
            set => SetProperty(ref _parameters, value);
        }

        /// <summary>
        /// The product which the user is currently still editing in the dialog.
        /// </summary>
        public EProductViewModel Product
        {
            get => _product;
            set => SetProperty(ref _product, value);
        }

        /// <summary>
        /// All available brands to select from.
        /// </summary>
        public IEnumerable<EBrandBase> Brands
            => Parameters.Brands;

        /// <summary>
        /// Indicates whether brands have been set or not.
        /// </summary>
        public bool BrandsAvailable
            => Brands != null && Brands.Any();

        /// <summary>
        /// All available categories to select from.
        /// </summary>
        public IEnumerable<ProductCategory> Categories
        {
            get => _categories;
            set => SetProperty(ref _categories, value);
        }

        /// <summary>
        /// Indicates whether categories have been set or not.
        /// </summary>
        public bool CategoriesAvailable
            => Categories != null && Categories.Any();

        /// <summary>
        /// Indicates whether the dialog shall be in editing mode for changing an existing product or not.
        /// </summary>
        public bool IsEditMode
        {
            get => _isEditMode;
            set => SetProperty(ref _isEditMode, value);
        }

        /// <summary>
        /// All categories which shall be available for the current product.
        /// </summary>
        public IEnumerable<ProductCategory> AvailableCategories
        {
            get => _availableCategories;
            set => SetProperty(ref _availableCategories, value);
        }

        #endregion Data

        #region Commands

        /// <summary>
        /// Each access builds a new command instance.
        /// </summary>
        public IMvxCommand AcceptCommand
            => new MvxCommand(Accept);

        public IMvxCommand CancelCommand
            => new MvxCommand(Cancel);

        public IMvxCommand ChangeProductImageCommand
            => new MvxCommand(ChangeProductImage);

        public IMvxCommand SelectBrandCommand
            => new MvxCommand(SelectBrand);

        public IMvxCommand SelectCategoriesCommand
            => new MvxCommand(SelectCategories);

        public IMvxCommand SelectSPFCommand
            => new MvxCommand(SelectSPF);

        public IMvxCommand SelectAgeGroupCommand
            => new MvxCommand(SelectAgeGroup);

        public IMvxCommand SelectSkinProfileCommand
            => new MvxCommand(SelectSkinProfile);

        public IMvxCommand SelectBlockedProfileCommand
            => new MvxCommand(SelectBlockedProfile);

        #endregion Commands

        #endregion Properties

        #region Constructor

        /// <summary>
        /// Both services are required, so a null throws right away instead of failing later when a
        /// command runs.
        /// </summary>
        public ProductFormDialogViewModel(IMvxNavigationService navigationService, IFileDialogService fileDialogService)
        {
            _navService = navigationService ?? throw new ArgumentNullException(nameof(navigationService));
            _fileDialogService = fileDialogService ?? throw new ArgumentNullException(nameof(fileDialogService));
        }

        #endregion Constructor

        #region Methods

        public override void Prepare(ProductFormDialogVMParameters parameters)
        {
            Parameters = parameters;

            // Create a product which is empty by default, and set the product as the one to change if one is set
            if (parameters.ProductForEdit == null)
            {
                // A new product leaves IsEditMode at false. The early return skips setting edit
                // mode.
                Product = new EProductViewModel(new EProduct());
                return;
            }

            // If the product for edit is not null, make a copy and set the respective property
            Product = new EProductViewModel(parameters.ProductForEdit.DeepCopy());
            IsEditMode = true;
        }

        public override Task Initialize()
        {
            // All enum values are offered as categories, sorted by the shared category order.
            List<ProductCategory> productCategories = EnumHelper.GetAllValues<ProductCategory>().ToList();
            Categories = SortOrderHelper.SortProductCategories(productCategories);

            return base.Initialize();
        }

        public override void ViewAppeared()
        {
            base.ViewAppeared();
        }

        /// <summary>
        /// Applies the product changes made by the user and immediately closes the view.
        /// </summary>
        public async void Accept()
        {
            if (!await ValidateProduct())
                return;

            // Saving a copy into the parameters means later changes to the dialog's working
            // product can't reach the caller's result. Cancel never sets ResultProduct, so the
            // caller can tell a cancel from an accept.
            Parameters.ResultProduct = Product.EProduct.DeepCopy();
            await _navService.Close(this);
        }

        /// <summary>
        /// Cancels the product changes made by the user and immediately closes the view.
        /// </summary>
        public async void Cancel()
        {
            await _navService.Close(this);
        }

        /// <summary>
        /// Asks to select a product image.
        /// </summary>
        public async void ChangeProductImage()
        {
            DeviceManager deviceManager = MvvmCross.Mvx.IoCProvider.Resolve<DeviceManager>();

            List<SelectionDialogItem> selectionItems = new List<SelectionDialogItem>()
                {
                    new SelectionDialogItem(DialogSelection.SelectFile),
                    new SelectionDialogItem(DialogSelection.SelectPlaceholderImage)
                };

            // Add the WebCam option only if it is available
            if (deviceManager.IsWebcamAvailable)
                selectionItems.Insert(0, new SelectionDialogItem(DialogSelection.Webcam));

            var result = await DialogHelper.PerformCustomDialogAsync(selectionItems);

            // A dismissed dialog or any non-DialogSelection result leaves the image unchanged.
            if (result is not DialogSelection)
                return;

            // An unknown selection maps to null, and the null-conditional Invoke then does
            // nothing.
            var action = (DialogSelection)result switch
            {
                DialogSelection.Webcam => new Action(() => TakeWebcamImage(deviceManager.GetConnectedWebcam())),
                DialogSelection.SelectFile => new Action(OpenProductImageDialog),
                DialogSelection.SelectPlaceholderImage => new Action(OpenProductVisualSelectionDialog),
                _ => null,
            };

            action?.Invoke();
        }

        /// <summary>
        /// Asks to select a brand.
        /// </summary>
        public async void SelectBrand()
        {
            if (!BrandsAvailable)
                return;

            // Brands go straight from the parameters. BrandsAvailable guards against a null or
            // empty list before the dialog opens.
            var result = await DialogHelper.PerformCustomDialogAsync(Brands.Select(item => new SelectionDialogItem(item)), null, null, true, true);

            if (result is not EBrandBase)
                return;

            Product.SetBrand((EBrandBase)result);
        }

        /// <summary>
        /// Asks to select categories.
        /// </summary>
        public async void SelectCategories()
        {
            if (!CategoriesAvailable)
                return;

            // The user must pick at least 1 and at most 3 categories. The current categories come
            // preselected.
            var result = await DialogHelper.PerformMultiSelectionDialogAsync(Categories, Product.Categories, 1, 3, UIText.Label_Categories, SelectionStructure.Wrap);

            // A null result means the dialog was dismissed, so the existing categories stay as
            // they are.
            if (result != null)
            {
                Product.Categories = result.ToList();

                // If none of the selected categories is one for which a UV filter shall be defined, remove it if set
                if (!Product.HasSPFCategory)
                    Product.SunProtectionFactor = null;
            }
        }

        /// <summary>
        /// Asks to select a SPF.
        /// </summary>
        public async void SelectSPF()
        {
            // The SPF choice is only offered while a selected category needs an SPF. This matches
            // the check in ValidateProduct.
            if (!Product.HasSPFCategory)
                return;

            var result = await DialogHelper.PerformCustomDialogAsync(EnumHelper.GetAllValues<SunProtectionFactor>().Select(item => new SelectionDialogItem(item)));

            if (result is not SunProtectionFactor)
                return;

            var selectedSPF = (SunProtectionFactor)result;
            Product.SunProtectionFactor = selectedSPF;
        }

        /// <summary>
        /// Asks to select an age group range.
        /// </summary>
        public async void SelectAgeGroup()
        {
            AgeGroupRangeDialogVMParameters parameters = new AgeGroupRangeDialogVMParameters(Product.MinAgeGroup, Product.MaxAgeGroup);
            var result = await _navService.Navigate<AgeGroupRangeDialogViewModel, AgeGroupRangeDialogVMParameters>(parameters);

            if (!result)
                return;

            // Both bounds are applied together, and only when both came back set, so a partial
            // result never leaves the range half updated.
            if (parameters.ResultMinAgeGroup is AgeGroup minAgeGroup && parameters.ResultMaxAgeGroup is AgeGroup maxAgeGroup)
            {
                Product.MinAgeGroup = minAgeGroup;
                Product.MaxAgeGroup = maxAgeGroup;
            }
        }

        /// <summary>
        /// Asks to select skin profile concerns/interpretations.
        /// </summary>
        public async void SelectSkinProfile()
        {
            // Read-only products can't have their skin profiles changed.
            if (Product.IsReadOnly)
                return;

            // Interpretations already blocked are left out of the usage choices, so one
            // interpretation can't be both suitable and blocked. Concerns follow the same rule
            // through Except.
            var interpretations = InterpretationSelectionFactory.CreateFromIdentifiers(EnumHelper.GetAllValues<ProfileInterpretation>())
                .Where(IsInterpretationSelectionNotInBlockedSelections);
            var selectedInterpretations = Product.UsageSelections;

            var concerns = EnumHelper.GetAllValues<SkinConcern>()
                .Except(Product.BlockedConcerns);
            var selectedConcerns = Product.UsageConcerns;
            string dialogTitle = UIText.Label_SkinProfile;

            var profileParameters = new TransferProfileSelectionDialogVMParameters(interpretations, concerns, selectedInterpretations, selectedConcerns, dialogTitle);
            var result = await _navService.Navigate<TransferProfileSelectionDialogViewModel, TransferProfileSelectionDialogVMParameters>(profileParameters);

            if (!result)
                return;

            var resultInterpretations = profileParameters.SelectedInterpretations;
            // A null selection from the dialog keeps the previous list rather than clearing it.
            if (resultInterpretations != null)
                Product.UsageSelections = resultInterpretations.ToList();

            var resultConcerns = profileParameters.SelectedConcerns;
            if (resultConcerns != null)
                Product.UsageConcerns = resultConcerns.ToList();
        }

        /// <summary>
        /// Asks to select blocked profile concerns/interpretations.
        /// </summary>
        public async void SelectBlockedProfile()
        {
            if (Product.IsReadOnly)
                return;

            // This mirrors SelectSkinProfile: interpretations and concerns already marked as
            // suitable are left out of the blocked choices.
            var interpretations = InterpretationSelectionFactory.CreateFromIdentifiers(EnumHelper.GetAllValues<ProfileInterpretation>())
                .Where(IsInterpretationSelectionNotInUsageSelections);
            var selectedInterpretations = Product.BlockedSelections;

            var concerns = EnumHelper.GetAllValues<SkinConcern>()
                .Except(Product.UsageConcerns);
            var selectedConcerns = Product.BlockedConcerns;
            string dialogTitle = UIText.Label_BlockedProfile;

            var profileParameters = new TransferProfileSelectionDialogVMParameters(interpretations, concerns, selectedInterpretations, selectedConcerns, dialogTitle);
            var result = await _navService.Navigate<TransferProfileSelectionDialogViewModel, TransferProfileSelectionDialogVMParameters>(profileParameters);

            if (!result)
                return;

            var resultInterpretations = profileParameters.SelectedInterpretations;
            if (resultInterpretations != null)
                Product.BlockedSelections = resultInterpretations.ToList();

            var resultConcerns = profileParameters.SelectedConcerns;
            if (resultConcerns != null)
                Product.BlockedConcerns = resultConcerns.ToList();
        }

        /// <summary>
        /// Checks all details of the product being set.
        /// </summary>
        /// <returns>
        /// True if all details are valid and no issues were detected, false otherwise.
        /// </returns>
        private async Task<bool> ValidateProduct()
        {
            StringBuilder errorBuilder = new StringBuilder();

            // Check name
            if (string.IsNullOrWhiteSpace(Product.Name))
                errorBuilder.Append($"{UIText.Label_Name}, ");

            // Check brand
            if (Product.Brand == null)
                errorBuilder.Append($"{UIText.Label_Brand}, ");

            // Check categories
            if (Product.Categories == null || !Product.Categories.Any())
                errorBuilder.Append($"{UIText.Label_Categories}, ");

            // Check SPF
            if (Product.HasSPFCategory)
                if (Product.SunProtectionFactor == null)
                    errorBuilder.Append($"{UIText.Label_SunProtectionFactorAbbreviation}, ");

            // If there's an error, ask the user to fix it, or return true otherwise
            if (errorBuilder.Length > 2)
            {
                // Removed the last 2 characters which are the last ", "
                errorBuilder.Remove(errorBuilder.Length - 2, 2);
                // This shows every missing detail in a single dialog rather than stopping at the
                // first one, and it blocks saving until the user dismisses it.
                await DialogHelper.PerformOkDialogAsync(string.Format(StatusMessages.FormatText_PleaseProvide, errorBuilder.ToString()));
                return false;
            }

            return true;
        }

        /// <summary>
        /// Takes an image within certain settings using the given <see cref="CK.IP.Webcam.Webcam"/> and sets it as the image for the product.
        /// </summary>
        private async void TakeWebcamImage(JALDATIX.IP.Webcam.Webcam webcam)
        {
            using (var image = await CameraCaptureHelper.CaptureWebcamAsync(webcam))
            {
                // A failed or cancelled capture returns null, and the product image stays
                // unchanged.
                if (image != null)
                    SetProductImage(image);
            }
        }

        /// <summary>
        /// Opens a file dialog to select a product image.
        /// </summary>
        private void OpenProductImageDialog()
        {
            string productImageLabel = UIText.Label_ImageFile;
            string title = string.Format(UIText.FormatLabel_Select, productImageLabel);

            // Only common raster formats are offered in the file dialog.
            FileDialogFilter productImageFilter = new FileDialogFilter(productImageLabel,new List<string> { "*.png", "*.jpeg", "*.jpg", "*.bmp", "*.gif" });

            var pathResult = _fileDialogService.OpenFileDialog(title, null, new List<FileDialogFilter> { productImageFilter });
            if (pathResult != null)
            {
                var fullPath = pathResult.FullPath;
                if (fullPath != null)
                {
                    // Create an image from the selected path
                    Bitmap img;
                    try
                    {
                        img = new Bitmap(fullPath);
                    }
                    catch (ArgumentException)
                    {
                        return;
                    }
                    using (img)
                    {
                        // And take the selected image as the product image
                        SetProductImage(img);
                    }
                }
            }
        }

        /// <summary>
        /// Opens a dialog to set the product visual.
        /// </summary>
        private async void OpenProductVisualSelectionDialog()
        {
            ProductVisualSelectionDialogVMParameters parameters = new ProductVisualSelectionDialogVMParameters();
            var result = await _navService.Navigate<ProductVisualSelectionDialogViewModel, ProductVisualSelectionDialogVMParameters>(parameters);

            if (!result)
                return;

            if (parameters.ResultVisual is ProductVisual visual)
            {
                Product.PlaceholderVisual = visual;
                // Choosing a placeholder clears the image path, and setting an image clears the
                // placeholder, so a product never carries both kinds of image at once.
                Product.ImagePath = null;
            }
        }

        /// <summary>
        /// Sets the <paramref name="image"/> to be the new product image.
        /// </summary>
        private void SetProductImage(Bitmap image)
        {
            // resize the image to a height of 300 pixels
            double scaleFactor = 1f / image.Height * 300;
            // Scale to a fixed height of 300 pixels and keep the aspect ratio, so the width
            // follows the same factor. For example, a 1200x900 image gives a factor of 1/900*300 ≈
            // 0.333, which yields 400x300. The int cast truncates the width, so very narrow images
            // can end up with a width of 0.
            var newImage = new JALDATIX.IP.ImageLib.Filter.Transform.Scale((int)(image.Width * scaleFactor), 300).Apply(image);

            // save compressed image
            var productImagePath = newImage.SaveCompressed(90, FileStructureHelper.TempFolder);

            // use the filename for the user
            Product.ImagePath = productImagePath;

            // Reset the visual
            Product.PlaceholderVisual = null;

            // The input bitmap belongs to the caller, who disposes it in a using block. Only the
            // scaled copy made here is released by this method.
            newImage?.Dispose();
        }

        /// <summary>
        /// Determines whether the specified <paramref name="interpretationSelection"/> does not exist in the blocked selections.
        /// </summary>
        private bool IsInterpretationSelectionNotInBlockedSelections(InterpretationSelection interpretationSelection)
            => !Product.BlockedSelections.Contains(interpretationSelection);

        private bool IsInterpretationSelectionNotInUsageSelections(InterpretationSelection interpretationSelection)
            => !Product.UsageSelections.Contains(interpretationSelection);

        #endregion Methods
    }
}
