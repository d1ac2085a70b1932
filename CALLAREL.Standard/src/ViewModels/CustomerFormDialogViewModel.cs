/*
 * Drives a dialog for creating or editing one customer. Prepare picks either a blank subject or a
 * deep copy of the passed one. Accept checks consent and required fields, then copies the result
 * into the shared parameters object and closes. The caller reads that result from the same
 * CustomerFormDialogVMParameters instance it passed in, so ResultCustomer is the only way a value
 * comes back. Profile pictures come from a connected webcam or an image file; they are scaled to
 * 300 px height and saved to the temp folder, and only the saved path is stored on the customer.
 * Prepare must run before any image is chosen from a file, since it resolves the file dialog
 * service.
 */
using JALDATIX.IP.Webcam;
using JALDATIX.Standard.Extensions;
using JALDATIX.Standard.Mvx.ViewModels;
using JALDATIX.Standard.Services;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using CALLAREL.DataModel.Serializables.Settings;
using CALLAREL.Localization;
using CALLAREL.Standard.ViewModels.Entities.Subject;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using CALLAREL.Standard.Definitions.Enums;
using JALDATIX.IP.ImageLib.Filter.Transform;
using JALDATIX.IP.ImageLib.Base;
using JALDATIX.IP.Extensions;
using CALLAREL.Standard.Helpers;
using CALLAREL.Standard.Managers;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace CALLAREL.Standard.ViewModels
{
    public class CustomerFormDialogViewModel : MvxViewModel<CustomerFormDialogVMParameters>
    {
        #region Fields
        readonly IMvxNavigationService _navigationService;
        #endregion

        #region Constructor
        public CustomerFormDialogViewModel(IMvxNavigationService navigationService)
        {
            // A missing navigation service fails here at construction, not later when Accept or
            // Cancel try to close the dialog.
            this._navigationService = navigationService ?? throw new ArgumentNullException(nameof(navigationService));
        }
        #endregion

        #region Private properties
        /// <summary>
        /// Resolved in Prepare rather than in the constructor, so SelectProfileImageFile depends on
        /// Prepare having run first.
        /// </summary>
        private IFileDialogService _fileDialogService;
        #endregion

        #region Public properties
        private CustomerFormDialogVMParameters _parameters;
        public CustomerFormDialogVMParameters Parameters { get => _parameters; set => SetProperty(ref _parameters, value); }

        private ESubjectViewModel _customer;
        public ESubjectViewModel Customer { get => _customer; set => SetProperty(ref _customer, value); }

        private string _privacyPolicyUrl;
        public string PrivacyPolicyUrl { get => _privacyPolicyUrl; set => SetProperty(ref _privacyPolicyUrl, value); }

        private bool _isEditMode;
        /// <summary>
        /// True only when Prepare received an existing customer; it stays false for a new one.
        /// </summary>
        public bool IsEditMode { get => _isEditMode; set => SetProperty(ref _isEditMode, value); }
        #endregion

        #region NavigationParameters
        public override void Prepare(CustomerFormDialogVMParameters parameters)
        {
            Parameters = parameters;
            _fileDialogService = Mvx.IoCProvider.Resolve<IFileDialogService>();

            // A null CustomerForEdit means a new customer. The privacy policy URL is loaded only
            // in this branch, so in edit mode PrivacyPolicyUrl stays null.
            if (parameters.CustomerForEdit == null)
            {
                Customer = new ESubjectViewModel(new DataModel.Entities.ESubject());

                GeneralSettings generalSettings = SettingsHelper.LoadApplicationSetting<GeneralSettings>();
                PrivacyPolicyUrl = generalSettings.PrivacyPolicyUrl;
            }
            else
            {
                // The form edits the copy, so this view model never changes the instance the
                // caller passed in, including after Cancel.
                Customer = parameters.CustomerForEdit.DeepCopy();
                IsEditMode = true;
            }


        }

        public override Task Initialize()
        {
            return base.Initialize();
        }

        public override void ViewAppeared()
        {
            base.ViewAppeared();
        }
        #endregion

        #region Commands
        /// <summary>
        /// Each read of the property builds a new MvxCommand around the method.
        /// </summary>
        public IMvxCommand AcceptCommand { get => new MvxCommand(Accept); }
        /// <summary>
        /// Closes the dialog and returns the chosen data
        /// </summary>
        public async void Accept()
        {
            StringBuilder errorMessageBuilder = new StringBuilder();
            bool errorExists = false;
            // Consent is checked first. When it is missing, only that message is shown and the
            // required fields are not checked at all.
            if (!Customer.IsDataProcessingAccepted)
            {
                errorMessageBuilder.Append(StatusMessages.Text_AcceptPrivacyPolicyContinue);
                errorExists = true;
            }
            else
            {
                // Each missing field adds its quoted label followed by a newline; for example, a
                // blank first name and no birth date give two lines.
                StringBuilder missingInformationBuilder = new StringBuilder();

                if (string.IsNullOrWhiteSpace(Customer.FirstName))
                    missingInformationBuilder.Append($"'{UIText.Label_FirstName}'{Environment.NewLine}");
                if (string.IsNullOrWhiteSpace(Customer.LastName))
                    missingInformationBuilder.Append($"'{UIText.Label_LastName}'{Environment.NewLine}");
                if (!Customer.BirthDate.HasValue)
                    missingInformationBuilder.Append($"'{UIText.Label_BirthDate}'{Environment.NewLine}");

                if (missingInformationBuilder.Length > 2)
                {
                    // remove last newline
                    missingInformationBuilder.Remove(missingInformationBuilder.Length - 2, 2);

                    // The joined labels fill the placeholder of the localized format string,
                    // giving one message that lists every missing field.
                    string missingInformationPlaceholder = String.Format(StatusMessages.FormatText_PleaseProvide, missingInformationBuilder.ToString());
                    errorMessageBuilder.Append(missingInformationPlaceholder);
                    errorExists = true;
                }
            }
            // On any error the dialog stays open and Customer keeps what the user has entered so
            // far.
            if (errorExists)
            {
                await DialogHelper.PerformOkDialogAsync(errorMessageBuilder.ToString());
                return;
            }

            // The result is another DeepCopy, written before Close so the caller finds it set once
            // the dialog has closed.
            Parameters.ResultCustomer = Customer.DeepCopy();
            await _navigationService.Close(this);
        }

        public IMvxCommand CancelCommand { get => new MvxCommand(Cancel); }
        /// <summary>
        /// Closes the dialog
        /// </summary>
        public async void Cancel()
        {
            // Leaves Parameters.ResultCustomer untouched, so a caller that passed fresh parameters
            // finds it null.
            await _navigationService.Close(this);
        }

        public IMvxCommand OpenPrivacyPolicyCommand { get => new MvxCommand(OpenPrivacyPolicy); }
        public void OpenPrivacyPolicy()
        {
            var systemInterfaceService = Mvx.IoCProvider.Resolve<ISystemInterfaceService>();
            systemInterfaceService.OpenUrl(PrivacyPolicyUrl);
        }

        public IMvxCommand ChangeProfileImageCommand { get => new MvxCommand(ChangeProfileImage); }
        public async void ChangeProfileImage()
        {
            GeneralSettings generalSettings = SettingsHelper.LoadApplicationSetting<GeneralSettings>();
            // When customer pictures are disabled in the general settings, the user is asked
            // whether to continue. Answering no aborts, and answering yes does not change the
            // setting here.
            if (!generalSettings.UseCustomerPictures)
            {
                var settingAnswer = await DialogHelper.PerformYesNoDialogAsync(StatusMessages.Text_CustomerImagesInactiveQuestion);
                if (!settingAnswer)
                    return;
            }
            DeviceManager dm = Mvx.IoCProvider.Resolve<DeviceManager>();
            Webcam webcam = dm.GetConnectedWebcam();
            // With a webcam connected, the user picks a source; without one, the file dialog opens
            // directly.
            if (webcam != null)
            {
                object selection =
                    await DialogHelper.PerformCustomDialogAsync(
                        new List<SelectionDialogItem>() {
                            new SelectionDialogItem(DialogSelection.Webcam),
                            new SelectionDialogItem(DialogSelection.SelectFile),
                            new SelectionDialogItem(DialogSelection.Cancel)},
                        null, null, false, false, SelectionStructure.Stack);
                // Cancel, or any result that is not a DialogSelection, does nothing.
                if (selection is DialogSelection dialogSelection && dialogSelection != DialogSelection.Cancel)
                {
                    if (dialogSelection == DialogSelection.Webcam)
                        CaptureProfileImageFromWebcam(webcam);
                    else if (dialogSelection == DialogSelection.SelectFile)
                        SelectProfileImageFile();
                }
            }
            else
                SelectProfileImageFile();
        }
        private async void CaptureProfileImageFromWebcam(Webcam webcam)
        {
            Bitmap bmp = await CameraCaptureHelper.CaptureWebcamAsync(webcam);

            // When capture yields no bitmap, the profile image is left unchanged.
            if (bmp != null)
            {
                SetProfileImage(bmp);

                // The source bitmap is no longer needed once SetProfileImage has saved its scaled
                // copy to disk.
                bmp?.Dispose();
            }
        }

        /// <summary>
        /// Lets the user select an image file and sets the Customer profile image upon selection
        /// </summary>
        private void SelectProfileImageFile()
        {
            string imageFilesText = UIText.Label_ImageFile;
            string title = String.Format(UIText.FormatLabel_Select, imageFilesText);

            // A single filter covering common raster formats, labelled with the localized image
            // file text that is also used in the title.
            FileDialogFilter imageFilter = new FileDialogFilter(imageFilesText, new List<string>() { "jpg", "jpeg", "jpe", "jfif", "png", "bmp", "dib", "tif", "tiff", "gif" });
            List<FileDialogFilter> filters = new List<FileDialogFilter>() { imageFilter };

            FileDialogPath selectedFile = _fileDialogService.OpenFileDialog(title, null, filters);

            if (selectedFile != null)
            {
                string filePath = selectedFile.FullPath;
                // No selection or no path leaves the profile image unchanged.
                if (filePath != null)
                {
                    Bitmap bmp;
                    try
                    {
                        // A file the Bitmap constructor rejects with ArgumentException is ignored
                        // without a message; other exceptions are not caught here.
                        bmp = new Bitmap(filePath);
                    }
                    catch (ArgumentException)
                    {
                        return;
                    }
                    SetProfileImage(bmp);

                    //otherwise the File will not be releasable
                    bmp?.Dispose();
                }
            }
        }

        /// <summary>
        /// Prepares the image and sets it as profile image
        /// </summary>
        /// <param name="bmp">The image of the profile picture</param>
        private void SetProfileImage(Bitmap bmp)
        {
            // Scales to a fixed height of 300 px and keeps the aspect ratio, so smaller images are
            // enlarged as well; for example, 512x256 gives scaleFactor 1.171875, newWidth 600 and
            // newHeight 300.
            double targetHeight = 300; //in px
            double inverseCurrentHeight = 1.0 / bmp.Height;
            double scaleFactor = inverseCurrentHeight * targetHeight;
            // The cast truncates, so a fractional width is rounded down.
            int newWidth = (int)(bmp.Width * scaleFactor);
            int newHeight = (int)targetHeight;

            PixelFilterTransform scaleMaxSizeOperator = new Scale(newWidth, newHeight);
            var scaled = scaleMaxSizeOperator.Apply(bmp);

            // The scaled image is written to the temp folder and only its returned path is kept on
            // Customer, so both the source and the scaled bitmap can be disposed afterwards.
            var savedPath = scaled.SaveCompressed(90L, FileStructureHelper.TempFolder, null, null);
            Customer.ProfileImagePath = savedPath;

            scaled?.Dispose();
        }
        #endregion
    }
}
