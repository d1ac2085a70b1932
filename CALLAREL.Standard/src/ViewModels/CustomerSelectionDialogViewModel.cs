/*
 * Shows every subject from the subject repository in a dialog and returns the user's pick through
 * the shared parameters object. Prepare stores the parameters and resolves the dialog service and
 * subject repository from the IoC container. When the view appears, the list loads behind a busy
 * dialog into CustomerList for binding. SelectCustomer writes the choice into
 * Parameters.SelectedCustomer and then closes. Close shuts the dialog without touching that
 * property, and Prepare must run before ViewAppeared because loading uses the services it
 * resolves.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using MvvmCross.Navigation;
using JALDATIX.Standard.Services;
using CALLAREL.Standard.Services;
using CALLAREL.Localization;
using CALLAREL.DataModel.Services;
using CALLAREL.Standard.ViewModels.Entities.Subject;
using CALLAREL.DataModel.Entities;
using CALLAREL.DataModel.Repositories;

namespace CALLAREL.Standard.ViewModels
{
    /// <summary>
    /// Viewmodel for the customer selection
    /// </summary>
    public class CustomerSelectionDialogViewModel : MvxViewModel<CustomerSelectionDialogVMParameters>
    {
        #region Private fields

        readonly IMvxNavigationService _navigationService;
        ISubjectRepository _subjectRepository;
        INotificationService _notificationService;
        ISCSDialogService _dialogService;

        CustomerSelectionDialogVMParameters _parameters;

        IEnumerable<ISubject> _customerList;

        #endregion

        #region Public properties

        public CustomerSelectionDialogVMParameters Parameters
        {
            get => _parameters;
            set => SetProperty(ref _parameters, value);
        }

        public IEnumerable<ISubject> CustomerList
        {
            get => _customerList;
            set => SetProperty(ref _customerList, value);
        }

        #endregion

        #region Commands

        public IMvxCommand CloseCommand => new MvxCommand(Close);
        /// <summary>
        /// Occurs when the close is pressed
        /// </summary> 
        public async void Close()
        {
            // Close the dialog
            await _navigationService.Close(this);
        }
                
        /// <summary>
        /// Each read of this property builds a new command; the bound ESubject is wrapped in a new
        /// ESubjectViewModel before SelectCustomer stores it.
        /// </summary>
        public IMvxCommand SelectCustomerCommand => new MvxCommand<ESubject>(c => SelectCustomer(new ESubjectViewModel(c)));
        /// <summary>
        /// Occurs when a customer is selected
        /// </summary> 
        /// <param name="selectedCustomer"></param>
        public async void SelectCustomer(ESubjectViewModel selectedCustomer)
        {
            // This is the same instance given to Prepare, so the result reaches whoever holds it;
            // it must be set before closing the dialog.
            Parameters. SelectedCustomer = selectedCustomer;            
            // Close the dialog
            await _navigationService.Close(this);
        }
        #endregion

        #region Constructor

        /// <summary>
        /// ViewModel for the customer selection
        /// </summary>
        /// <param name="navigationService"></param>
        public CustomerSelectionDialogViewModel(
            IMvxNavigationService navigationService)
        {
            _navigationService = navigationService ?? throw new ArgumentNullException(nameof(navigationService));
        }
        public override void Prepare(CustomerSelectionDialogVMParameters parameters)
        {
            // A null argument leaves Parameters null and SelectCustomer would then throw.
            Parameters = parameters;
            // These services are resolved here rather than injected, so LoadCustomersAsync works
            // only after Prepare has run.
            _dialogService = Mvx.IoCProvider.Resolve<ISCSDialogService>();
            _subjectRepository = Mvx.IoCProvider.Resolve<IMainDatabaseService>().RepositoryFactory.SubjectRepository;
        }
        public override Task Initialize()
        {
            return base.Initialize();
        }
        #endregion

        #region Public methods
        public override void ViewAppeared()
        {
            base.ViewAppeared();
            // This call is not awaited, so ViewAppeared returns at once, and the list reloads
            // every time the view appears.
            LoadCustomersAsync();
        }
        private async void LoadCustomersAsync()
        {
            _dialogService.ShowBusyDialog(UIText.Label_PleaseWait, null);
            // Assigning through the CustomerList setter uses SetProperty, which raises a change
            // notification so the bound list refreshes.
            CustomerList = await _subjectRepository.GetAllAsync();
            _dialogService.CloseBusyDialog();
        }
        
        #endregion
    }
}
