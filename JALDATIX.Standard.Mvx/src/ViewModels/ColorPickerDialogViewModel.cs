/*
 * Hands a picked color, or none, back through the parameters object the dialog was opened with.
 * Prepare stores that object in Parameters. Cancel writes null into its SelectedColor and Accept
 * writes the chosen color, and each then closes the dialog through the navigation service. The
 * result therefore sits on the parameters object once the dialog is gone.
 */
using JALDATIX.Standard.Services;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using System;
using System.Drawing;
using System.Threading.Tasks;

namespace JALDATIX.Standard.Mvx.ViewModels
{
    /// <summary>
    /// ViewModel for the color picker dialog
    /// </summary>
    public class ColorPickerDialogViewModel : MvxViewModel<ColorPickerDialogVMParameters>
    {
        private readonly IMvxNavigationService _navigationService;
        private ColorPickerDialogVMParameters _parameters;
        public ColorPickerDialogVMParameters Parameters { get => _parameters; set { SetProperty(ref _parameters, value); } }

        #region Public methods

        public ColorPickerDialogViewModel(IMvxNavigationService navigationService)
        {
            _navigationService = navigationService ?? throw new ArgumentNullException(nameof(navigationService));
        }

        /// <summary>
        /// Keeps the parameters object so Cancel and Accept can write the result into it.
        /// </summary>
        public override void Prepare(ColorPickerDialogVMParameters parameters)
        {
            Parameters = parameters;
        }

        public override Task Initialize()
        {
            return base.Initialize();
        }

        #region Navigation

        #region Request Navigate Commands

        public IMvxCommand CancelCommand
        {
            get => new MvxCommand(Cancel);
        }

        public async void Cancel()
        {
            // Null marks a cancelled dialog, so it can be told apart from any real Color choice.
            Parameters.SelectedColor = null;
            await _navigationService.Close(this);
        }

        /// <summary>
        /// No command wraps Accept here; its caller supplies the color directly.
        /// </summary>
        public async void Accept(Color color)
        {
            Parameters.SelectedColor = color;
            await _navigationService.Close(this);
        }

        #endregion

        #endregion

        #endregion
    }
}
