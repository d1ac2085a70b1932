/*
 * Runs a dialog in which the user picks one capture container and returns the choice through the
 * parameter object received on navigation. Prepare keeps that object. AcceptCommand passes the
 * chosen container to Accept, which stores it in SelectedCaptureContainer and then closes.
 * CloseCommand closes without setting anything, so the parameters stay as they were.
 */
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using CALLAREL.Standard.ViewModels.Container;
using System;
using System.Threading.Tasks;

namespace CALLAREL.Standard.ViewModels
{
    public class VisiofaceCaptureCopySelectionDialogViewModel : MvxViewModel<VisiofaceCaptureCopySelectionDialogVMParameters>
    {
        #region Private readonly fields

        private readonly IMvxNavigationService _navigationService;

        #endregion

        #region Public VM properties

        public VisiofaceCaptureCopySelectionDialogVMParameters Parameters
        {
            get => _parameters;
            set => SetProperty(ref _parameters, value);
        }

        #endregion

        #region private VM backing fields

        private VisiofaceCaptureCopySelectionDialogVMParameters _parameters;

        #endregion

        #region Constructor

        public VisiofaceCaptureCopySelectionDialogViewModel(IMvxNavigationService navigationService)
        {
            _navigationService = navigationService ?? throw new ArgumentNullException(nameof(navigationService));
        }

        #endregion

        #region Overrides of MvxViewModel

        public override void Prepare(VisiofaceCaptureCopySelectionDialogVMParameters parameters)
        {
            // Holds the caller's own instance, so writes through Parameters reach the navigating
            // code once the dialog has closed.
            Parameters = parameters;
        }

        public override Task Initialize()
        {
            return base.Initialize();
        }

        #endregion

        #region Close Command Logic

        public IMvxCommand CloseCommand => new MvxCommand(Close);
        public async void Close()
        {
            await _navigationService.Close(this);
        }

        #endregion

        #region capture Logic

        /// <summary>
        /// The view supplies the chosen container as the command parameter. Accept stores whatever
        /// it receives without checking it.
        /// </summary>
        public IMvxCommand AcceptCommand => new MvxCommand<VisiofaceCaptureContainer>(Accept);

        public async void Accept(VisiofaceCaptureContainer container)
        {
            Parameters.SelectedCaptureContainer = container;
            await _navigationService.Close(this);
        }

        #endregion
    }
}
