/*
 * Creates a new brand or edits a copy of an existing one in a dialog, and hands the result back
 * through the parameter object. Prepare builds the working Brand and remembers whether an edited
 * brand was hidden when loaded. Accept validates the name, asks for confirmation when a visible
 * brand with products is about to be hidden, then stores a copy in Parameters.ResultBrand and
 * closes. Cancel closes without touching ResultBrand.
 */
using JALDATIX.Standard.Services;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using CALLAREL.Standard.Helpers;
using CALLAREL.Localization;
using CALLAREL.Standard.ViewModels.Entities.Product;
using System.Text;
using JALDATIX.Standard.Extensions;
using CALLAREL.DataModel.Services;
using CALLAREL.DataModel.Repositories;

namespace CALLAREL.Standard.ViewModels
{
    public class BrandFormDialogViewModel : MvxViewModel<BrandFormDialogVMParameters>
    {
        private readonly IMvxNavigationService _navigationService;
        private readonly INotificationService _notificationService;
        private readonly IFileDialogService _fileDialogService;
        private readonly IProductDatabaseService _dbService;
        private readonly IProductRepository _productRepository;


        private BrandFormDialogVMParameters _dialogParameters;
        public BrandFormDialogVMParameters Parameters
        {
            get => _dialogParameters;
            set => SetProperty(ref _dialogParameters, value);
        }


        private EBrandViewModel _brand;
        public EBrandViewModel Brand
        {
            get => _brand;
            set => SetProperty(ref _brand, value);
        }

        private bool _isEditMode;
        public bool IsEditMode
        {
            get => _isEditMode;
            set => SetProperty(ref _isEditMode, value);
        }

        /// <summary>
        /// Stays null for a new brand, so BrandWillBeHidden is false when creating; when editing it
        /// holds the hidden state at load time.
        /// </summary>
        private bool? _brandWasHidden;
        /// <summary>
        /// True only when editing a brand that was visible at load and is now marked hidden: loaded
        /// false and now true gives true, but loaded true gives false.
        /// </summary>
        public bool BrandWillBeHidden { get => _brandWasHidden != null
                                               && _brandWasHidden == false
                                               && Brand.IsHidden == true; }


        #region ....Constructor....
        public BrandFormDialogViewModel(IMvxNavigationService navigationService,
                                        INotificationService notificationService,
                                        IFileDialogService fileDialogService,
                                        IProductDatabaseService dbService)
        {
            _navigationService = navigationService ?? throw new ArgumentNullException(nameof(navigationService));
            _notificationService = notificationService ?? throw new ArgumentNullException(nameof(notificationService));
            _fileDialogService = fileDialogService ?? throw new ArgumentNullException(nameof(fileDialogService));
            _dbService = dbService ?? throw new ArgumentNullException(nameof(dbService));
            // Taken once here; Accept uses it to count the products attached to the brand.
            _productRepository = _dbService.RepositoryFactory.ProductRepository;
        }
        #endregion


        #region ....Run Lifecycle....
        public override void Prepare(BrandFormDialogVMParameters parameters)
        {
            //called first, before NavigateTo

            this.Parameters = parameters;
            if (parameters.BrandForEdit == null)
            {
                Brand = new EBrandViewModel(new DataModel.Entities.EBrand());
            }
            else
            {
                // Edits go to a copy, so the caller sees changes only through ResultBrand after
                // Accept.
                Brand = new EBrandViewModel(parameters.BrandForEdit.DeepCopy());
                _brandWasHidden = Brand.IsHidden;
                this.IsEditMode = true;
            }
        }

        public override async Task Initialize()
        {
            //called second, after Prepare
            await base.Initialize();
        }

        public override void ViewAppeared()
        {
            //called third, after Initialize
            base.ViewAppeared();
        }

        #endregion



        #region ....Commands....

        public IMvxCommand AcceptCommand
        {
            get
            {
                return new MvxCommand(Accept);
            }
        }
        public async void Accept()
        {
            // A failed check has already shown its message, and the dialog stays open.
            if (await VerifyDataForAcceptAsync() == false)
                return;


            if (BrandWillBeHidden)
            {
                //Ermittlung, ob das zu ändernden Produkt nicht Aktuell in Verwendung ist
                int nActiveProducts = await _productRepository.GetNumberProductsByBrandAsync(Brand.EBrand);
                // Answering no to the question leaves the dialog open without setting a result.
                if (nActiveProducts > 0)
                {
                    string msg = String.Format(StatusMessages.FormatText_DeactivateProductsBrand, nActiveProducts)
                                 + Environment.NewLine + Environment.NewLine
                                 + StatusMessages.Text_ContinueQuestion;

                    if (await DialogHelper.PerformYesNoDialogAsync(msg) == false)
                        return;
                }
            }

            // Copied again so the returned brand is separate from the working Brand the view still
            // binds to.
            Parameters.ResultBrand = Brand.EBrand.DeepCopy();
            await _navigationService.Close(this);
        }

        public IMvxCommand CancelCommand
        {
            get
            {
                return new MvxCommand(Cancel);
            }
        }
        public async void Cancel()
        {
            await _navigationService.Close(this);
        }

        /// <summary>
        /// Collects the label of each missing required field as "Label, " and shows them all in one
        /// message; only Name is checked.
        /// </summary>
        async Task<bool> VerifyDataForAcceptAsync()
        {
            StringBuilder msg = new StringBuilder();
            if (String.IsNullOrWhiteSpace(this.Brand.Name))
                msg.Append($"{UIText.Label_Name}, ");

            // Each entry ends with a two-character ", ", so a length above 2 means at least one
            // field is missing. For example, an empty name builds "Name, ", which is trimmed to
            // "Name" and put into the please-provide text.
            if (msg.Length > 2)
            {
                msg.Remove(msg.Length - 2, 2);
                await DialogHelper.PerformOkDialogAsync(string.Format(StatusMessages.FormatText_PleaseProvide, msg.ToString()));
                return false;
            }

            return true;
        }

        #endregion
    }

}
