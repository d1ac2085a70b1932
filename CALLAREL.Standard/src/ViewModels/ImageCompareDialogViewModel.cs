/*
 * Holds the parameters passed in for the view to bind and closes on request. Prepare resolves a
 * notification service from the IoC container and stores the parameters; Close uses the injected
 * navigation service.
 */
using JALDATIX.Standard.Services;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using System;
using System.Threading.Tasks;

namespace CALLAREL.Standard.ViewModels
{
    /// <summary>
    /// ViewModel for ImageCompareDialog
    /// </summary>
    public class ImageCompareDialogViewModel : MvxViewModel<ImageCompareDialogVMParameters>
    {
        #region Private fields
        readonly IMvxNavigationService _navigationService;
        INotificationService _notificationService;

        ImageCompareDialogVMParameters _parameters;
        #endregion

        #region Public properties
        public ImageCompareDialogVMParameters Parameters
        {
            get => _parameters;
            // SetProperty raises a change notification, so bindings pick up the value assigned in
            // Prepare.
            set => SetProperty(ref _parameters, value);
        }
        #endregion

        #region Constructor
        /// <summary>
        /// ViewModel for the ImageCompareDialog
        /// </summary>
        /// <param name="navigationService"></param>
        public ImageCompareDialogViewModel(IMvxNavigationService navigationService)
        {
            _navigationService = navigationService ?? throw new ArgumentNullException(nameof(navigationService));
        }
        public override void Prepare(ImageCompareDialogVMParameters parameters)
        {
            // This is resolved during Prepare rather than in the constructor, so it is null until
            // Prepare has run.
            _notificationService = Mvx.IoCProvider.Resolve<INotificationService>(); 
            Parameters = parameters;
        }
        public override Task Initialize()
        {
            return base.Initialize();
        }
         
        #endregion  
        #region Commands
        /// <summary>
        /// Each read of this property returns a new command bound to Close.
        /// </summary>
        public IMvxCommand CloseCommand => new MvxCommand(Close);
        /// <summary>
        /// Close 
        /// </summary> 
        public async void Close()
        {

            // Close the dialog
            await _navigationService.Close(this);
        }
        #endregion
    }
}
