/*
 * Backs a customer overview screen: it loads every stored subject into CustomerList whenever the
 * view appears, and it drives three flows from that list. These are creating a customer through a
 * form dialog and then opening its data, opening an existing customer, and importing clients from
 * legacy software with a split between new and already known people. The navigation service
 * arrives through the constructor, while the notification service, dialog service and subject
 * repository are resolved in Prepare. Commands and ViewAppeared therefore depend on Prepare having
 * run first. After each import save, the list is reloaded from the repository.
 */
using JALDATIX.Standard.Helpers;
using JALDATIX.Standard.Mvx.ViewModels;
using JALDATIX.Standard.Services;
using DataMigration.DataModel;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using CALLAREL.DataModel.Definitions.Enums;
using CALLAREL.DataModel.Entities;
using CALLAREL.DataModel.Repositories;
using CALLAREL.DataModel.Services;
using CALLAREL.Localization;
using CALLAREL.Standard.Definitions.Constants;
using CALLAREL.Standard.Definitions.Enums;
using CALLAREL.Standard.Extensions;
using CALLAREL.Standard.Helpers;
using CALLAREL.Standard.Services;
using CALLAREL.Standard.ViewModels.Entities.Subject;

namespace CALLAREL.Standard.ViewModels
{
    public class CustomerOverViewModel : MvxViewModel
    {
        private readonly IMvxNavigationService _navigationService;
        /// <summary>
        /// These three services are assigned in Prepare, not in the constructor, so they are null
        /// until MvvmCross calls Prepare.
        /// </summary>
        private ISubjectRepository _subjectRepository;
        private INotificationService _notificationService;
        private ISCSDialogService _dialogService;

        /// <summary>
        /// Holds the repository result from LoadCustomerDataAsync, and the import's duplicate check
        /// walks it entry by entry as ESubject.
        /// </summary>
        private IEnumerable<ISubject> _customerList;

        public IMvxNavigationService NavigationService => _navigationService;


        public IEnumerable<ISubject> CustomerList
        {
            get { return _customerList; }
            set { SetProperty(ref _customerList, value); }
        }

        #region Commands

        /// <summary>
        /// Each read of this property builds a new MvxCommand; the other command properties here do
        /// the same.
        /// </summary>
        public IMvxCommand NavigateBackCommand
        {
            get
            {
                return new MvxCommand(NavigateBackCommandAction);
            }
        }

        /// <summary>
        /// Moves forward to HomeViewModel through navigation instead of closing this view model.
        /// </summary>
        private async void NavigateBackCommandAction()
        {
            await _navigationService.Navigate<HomeViewModel>();
        }

        public IMvxCommand NewCustomerCommand
        {
            get
            {
                return new MvxCommand(NewCustomerCommandAction);
            }
        }

        /// <summary>
        /// The form dialog writes its outcome onto the same parameter object passed in, which is
        /// why navigationParams is read again after the await.
        /// </summary>
        private async void NewCustomerCommandAction()
        {
            CustomerFormDialogVMParameters navigationParams = new CustomerFormDialogVMParameters();
            // Only a true result from the form dialog continues, and a missing ResultCustomer then
            // also ends the action.
            if (await _navigationService.Navigate<CustomerFormDialogViewModel, CustomerFormDialogVMParameters>(navigationParams))
            {
                if (navigationParams.ResultCustomer == null)
                {
                    return;
                }

                ESubjectViewModel newSubject = navigationParams.ResultCustomer;

                //Move file if exists
                bool profileImageExists = false;
                string oldProfileImageFilePath = null;
                string newProfileImageFolder = null;
                // The stored path is rewritten before saving so the record already names the final
                // location, for example a picked file a.jpg for UniqueName x becomes
                // ImagesFolder/x/Folder_Profile/a.jpg.
                if (newSubject.ProfileImagePath != null)
                {
                    oldProfileImageFilePath = newSubject.ProfileImagePath;
                    string fileName = Path.GetFileName(oldProfileImageFilePath);

                    newProfileImageFolder = FileStructureHelper.CombineIfNotCreate
                        (FileStructureHelper.ImagesFolder, newSubject.UniqueName, GlobalConstants.Folder_Profile);

                    string targetFilePath = Path.Combine(newProfileImageFolder, fileName);

                    newSubject.ProfileImagePath = targetFilePath;
                    profileImageExists = true;
                }

                //Save subject
                await _subjectRepository.SaveOrUpdateAsync(newSubject.ESubject);

                //Move image file (when new image was provided)
                if (profileImageExists)
                {
                    // The file is moved only after the save completes, from the path the dialog
                    // gave into the folder built above, and the out value is discarded.
                    FileHelper.TryMoveFile(oldProfileImageFilePath, newProfileImageFolder, out _);
                }


                //Show data of the new customer
                ShowCustomerDataCommandAction(newSubject);

                oldProfileImageFilePath = null;
                newProfileImageFolder = null;
            }
        }


        public IMvxCommand ShowCustomerDataCommand
        {
            get
            {
                return new MvxCommand<object>(ShowCustomerDataCommandAction);
            }
        }

        /// <summary>
        /// Takes object because the list binding passes its item. Anything other than an
        /// ESubject or ESubjectViewModel is ignored without feedback.
        /// </summary>
        private async void ShowCustomerDataCommandAction(object parameter)
        {
            // The list holds the ESubject entities themselves.
            if (parameter is ESubject subject)
                parameter = new ESubjectViewModel(subject);
            // Both accepted inputs end here; the entity behind the view model is handed to
            // CustomerDataViewModel with null as the second parameter.
            if (parameter is ESubjectViewModel customer)
            {
                CustomerDataVMParameters customerParameter = new CustomerDataVMParameters(customer.ESubject, null);
                await _navigationService.Navigate<CustomerDataViewModel, CustomerDataVMParameters>(customerParameter);
            }
        }

        public IMvxCommand ImportCustomerDataCommand
        {
            get
            {
                return new MvxCommand(ImportCustomerDataCommandAction);
            }
        }

        private async void ImportCustomerDataCommandAction()
        {
            // The migration service is resolved on each run of the command rather than in Prepare.
            IDataMigrationService service = Mvx.IoCProvider.Resolve<IDataMigrationService>();

            var availableLegacySoftware = service.CheckForAvailableData();

            // A null or empty result ends the command without showing anything.
            if(availableLegacySoftware != null && availableLegacySoftware.Any())
            {
                //Show dialog
                var selectionItems = new List<SelectionDialogItem>();
                foreach (var item in availableLegacySoftware)
                {
                    selectionItems.Add(new SelectionDialogItem(item));
                }

                // Cancel is appended after the software entries; choosing it fails the
                // LegacySoftware check below, so nothing further happens.
                selectionItems.Add(new SelectionDialogItem(DialogSelection.Cancel));


                var parameters = new SelectionDialogVMParameters(selectionItems);
                if(await _navigationService.Navigate<SelectionDialogViewModel, SelectionDialogVMParameters>(parameters))
                {
                    if(parameters.SelectedItem is LegacySoftware selectedSoftware)
                    {
                        // The busy dialog is closed when the import call returns. An exception from
                        // the import closes it, shows the message and ends the command.
                        _dialogService.ShowBusyDialog(UIText.Label_PleaseWait);

                        // The import is started before the try block so the busy dialog is already
                        // visible while it runs.
                        var importTask = service.ImportClientsFromLegacySoftwareAsync(selectedSoftware, FileStructureHelper.TempFolder);
                        try
                        {
                            await importTask;
                        }
                        catch (Exception ex)
                        {
                            _dialogService.CloseBusyDialog();
                            await DialogHelper.PerformOkDialogAsync(ex.Message);
                            return;
                        }
                        // The task has already completed at this point, so this await only returns
                        // its stored result and does not start a second import.
                        var fetchedVClients = await importTask;

                        _dialogService.CloseBusyDialog();

                        if(fetchedVClients!.Any())
                        {
                            //Convert clients to esubject
                            var correspondingESubjectList = fetchedVClients.Select(e => e.ToESubject());

                            //Filter duplicates
                            List<ESubject> foundDuplicatesList = new List<ESubject>();
                            // The Select query is deferred, so each enumeration of
                            // correspondingESubjectList, including Any, Count and the save, calls
                            // ToESubject again; matching by name and birthdate rather than by
                            // reference is what lets the later filter work on the fresh objects.
                            foreach (ESubject oldSubject in CustomerList)
                            {
                                foreach (var newSubject in correspondingESubjectList)
                                {
                                    // Example: five imported clients, two of whom share name and
                                    // birthdate with listed customers, put those two here and
                                    // leave three for the first prompt.
                                    if (oldSubject.EqualsByNameAndBirtdate(newSubject))
                                    {
                                        foundDuplicatesList.Add(newSubject);
                                    }
                                }
                            }

                            //Separate duplicates from new ones
                            correspondingESubjectList = correspondingESubjectList
                                .Where(e => !foundDuplicatesList.Any(d => d.EqualsByNameAndBirtdate(e)));

                            //Add new subjects
                            if (correspondingESubjectList.Any())
                            {
                                //Nominate new subjects for import
                                string clients = String.Join(GlobalConstants.NewLine, correspondingESubjectList.Select(e => e.FullNameSingleLine));


                                // The prompt text is the formatted count, a sentence ending and
                                // the continue question, with the names joined by new lines as the
                                // second argument.
                                if (await DialogHelper.PerformYesNoDialogAsync(string.Format(StatusMessages.FormatText_NumberNewCustomersImport, correspondingESubjectList.Count()) + GlobalConstants.StandardSentenceEnding + StatusMessages.Text_ContinueQuestion , clients))
                                {
                                    //Save entities
                                    await _subjectRepository.SaveOrUpdateMultipleAsync(correspondingESubjectList);

                                    //Inform user
                                    var announcementText = string.Format(StatusMessages.FormatText_NumberCustomersCreated, correspondingESubjectList.Count());
                                    // After the save, a success notification is shown with the
                                    // value 5 as its last argument, and the list is reloaded so
                                    // the new customers appear.
                                    _notificationService.ShowNotification(NotificationSeverity.Success, announcementText, 5);

                                    //Reload list
                                    await LoadCustomerDataAsync();
                                }
                            }
                            //Ask if overwrite of duplicates is desired
                            if (foundDuplicatesList.Any())
                            {
                                //Nominate duplicate subjects for overwrite
                                string clients = String.Join(GlobalConstants.NewLine, foundDuplicatesList.Select(e => e.FullNameSingleLine));

                                // This prompt is reached whether or not the user accepted or
                                // declined the new customers above.
                                if (await DialogHelper.PerformYesNoDialogAsync(string.Format(StatusMessages.FormatText_NumberIdenticalCustomersImport, foundDuplicatesList.Count()) + GlobalConstants.StandardSentenceEnding + StatusMessages.Text_ContinueQuestion, clients))
                                {
                                    //Save entities
                                    await _subjectRepository.SaveOrUpdateMultipleAsync(foundDuplicatesList);

                                    //Inform user
                                    var announcementText = string.Format(StatusMessages.FormatText_NumberCustomersCreated, foundDuplicatesList.Count());
                                    // Reports the duplicate count using the same created-customers
                                    // text as the first save, then reloads the list.
                                    _notificationService.ShowNotification(NotificationSeverity.Success, announcementText, 5);

                                    //Reload list
                                    await LoadCustomerDataAsync();
                                }
                            }
                        }
                        else
                        {
                            //Display message because no customers were importable in selected legacy table
                            await DialogHelper.PerformOkDialogAsync(StatusMessages.Text_NoCustomersImport);
                        }
                    }
                }
            }
        }

        #endregion

        #region Initiation

        /// <summary>
        /// Only the navigation service is injected; a null argument throws ArgumentNullException
        /// immediately.
        /// </summary>
        public CustomerOverViewModel(IMvxNavigationService navigationService)
        {
            _navigationService = navigationService ?? throw new ArgumentNullException(nameof(navigationService));
        }

        /// <summary>
        /// MvvmCross calls Prepare before Initialize, and every other service field used by the
        /// commands and by loading is filled here.
        /// </summary>
        public override void Prepare()
        {
            _notificationService = Mvx.IoCProvider.Resolve<INotificationService>();
            _dialogService = Mvx.IoCProvider.Resolve<ISCSDialogService>();

            _subjectRepository = Mvx.IoCProvider
                .Resolve<IMainDatabaseService>().RepositoryFactory.SubjectRepository;
        }

        /// <summary>
        /// Adds nothing to the base initialization; data loading happens in ViewAppeared instead.
        /// </summary>
        public override Task Initialize()
        {
            return base.Initialize();
        }

        /// <summary>
        /// Reloads on every appearance, so customers created or changed on screens opened from here
        /// show up when the user returns.
        /// </summary>
        public async override void ViewAppeared()
        {
            base.ViewAppeared();
            await LoadCustomerDataAsync();
        }

        /// <summary>
        /// Shows a busy dialog while all subjects are fetched, then stores the result through an
        /// as-cast to IList&lt;ESubject&gt; and closes the dialog.
        /// </summary>
        private async Task LoadCustomerDataAsync()
        {
            _dialogService.ShowBusyDialog(UIText.Label_PleaseWait);

            //Load customers
            CustomerList = (await _subjectRepository.GetAllAsync()) as IList<ESubject>;

            _dialogService.CloseBusyDialog();
        }

        #endregion
    }
}
