/*
 * Backs a dialog that shows a 3D view described by the parameter object passed in on navigation,
 * and it hands an image back through that same object. Prepare stores the parameters. Save3DImage
 * writes the bitmap into them and then closes the dialog, while Close dismisses it without
 * changing them. The lifecycle overrides only forward to the base class.
 */
using JALDATIX.Standard.Services;
using Microsoft.Extensions.Logging;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using CALLAREL.Localization;
using System;
using System.Drawing;
using System.Text.Json;
using System.Threading.Tasks;

namespace CALLAREL.Standard.ViewModels
{
    public class Visioface3DDialogViewModel : MvxViewModel<Topography3DDialogVMParameters>
    {
        #region Private readonly fields

        private readonly IMvxNavigationService _navigationService;

        #endregion

        #region Public VM properties

        public Topography3DDialogVMParameters Parameters
        {
            get => _parameters;
            set => SetProperty(ref _parameters, value);
        }

        #endregion

        #region private VM backing fields

        private Topography3DDialogVMParameters _parameters;

        #endregion

        #region Constructor

        public Visioface3DDialogViewModel(IMvxNavigationService navigationService)
        {
            _navigationService = navigationService ?? throw new ArgumentNullException(nameof(navigationService));
        }

        #endregion

        #region Overrides of MvxViewModel

        public override void Prepare(Topography3DDialogVMParameters parameters)
        {
            // The reference is kept, not copied, so later writes through Parameters are seen by
            // whoever passed the object in.
            Parameters = parameters;
        }

        public override Task Initialize()
        {
            return base.Initialize();
        }

        public override void ViewAppeared()
        {
            base.ViewAppeared();
        }

        public override void ViewDisappearing()
        {
            base.ViewDisappearing();
        }

        public override void ViewDisappeared()
        {
            base.ViewDisappeared();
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
        /// The bitmap is stored exactly as given and is neither copied nor disposed here. The
        /// dialog closes right after it is stored.
        /// </summary>
        public async void Save3DImage(Bitmap image)
        {
            Parameters.ImageToSave = image;
            await _navigationService.Close(this);
        }

        #endregion
    }


}
