/*
 * Edits a colour parameter on a deep copy, so closing without accepting leaves the caller's
 * parameter unchanged. Prepare stores the parameters and wraps a copy of
 * Parameters.VisioporParameter for the view to bind. Accept writes the edited value to
 * Parameters.ChangedVisioporParameter and closes. Close shuts the dialog without setting that
 * property.
 */
using JALDATIX.Standard.Extensions;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using CALLAREL.Standard.ViewModels.Container;
using CALLAREL.Standard.ViewModels.Serializables.Settings;
using System;
using System.Threading.Tasks;

namespace CALLAREL.Standard.ViewModels
{
    /// <summary>
    /// ViewModel for the edit visiopor parameter dialog 
    /// </summary>
    public class EditVisioporParameterDialogViewModel : MvxViewModel<EditVisioporParameterDialogVMParameters>
    {
        #region Private fields

        readonly IMvxNavigationService _navigationService;

        EditVisioporParameterDialogVMParameters _parameters;

        VisioporColorParameterViewModel _visioporParameter;

        #endregion

        #region Public properties

        public EditVisioporParameterDialogVMParameters Parameters
        {
            get => _parameters;
            set => SetProperty(ref _parameters, value);
        }
        public VisioporColorParameterViewModel VisioporParameter
        {
            get => _visioporParameter;
            set => SetProperty(ref _visioporParameter, value);
        }
        #endregion

        #region Constructor
        /// <summary>
        /// ViewModel for the edit visiopor parameter dialog 
        /// </summary>
        /// <param name="navigationService"></param>
        public EditVisioporParameterDialogViewModel(
            IMvxNavigationService navigationService)
        {
            _navigationService = navigationService ?? throw new ArgumentNullException(nameof(navigationService));
        }
        public override void Prepare(EditVisioporParameterDialogVMParameters parameters)
        {
            Parameters = parameters;
            // Because of the deep copy, bound edits do not reach the original until Accept
            // publishes them. A null parameters object or a null VisioporParameter throws here.
            VisioporParameter = new(Parameters.VisioporParameter.DeepCopy());
        }
        public override Task Initialize()
        {
            return base.Initialize();
        }
        #endregion

        #region Commands
        public IMvxCommand CloseCommand => new MvxCommand(Close);
        /// <summary>
        /// Close dialog
        /// </summary> 
        public async void Close()
        {
            // Close the dialog
            await _navigationService.Close(this);
        }
        /// <summary>
        /// Each read builds a new command that passes the bound container to Accept.
        /// </summary>
        public IMvxCommand AcceptCommand => new MvxCommand<VisiofaceCaptureContainer>(Accept );
        /// <summary>
        /// Edit accept
        /// </summary> 
        public async void Accept(VisiofaceCaptureContainer container)
        {
            // This publishes the edited copy through the shared parameters object and must come
            // before the close, since the caller reads it from that same instance.
            Parameters.ChangedVisioporParameter = VisioporParameter.Parameter;
            // Close the dialog
            await _navigationService.Close(this);
        }
        #endregion
    }
}
