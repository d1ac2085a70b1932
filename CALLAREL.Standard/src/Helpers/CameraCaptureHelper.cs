/*
 * Both methods follow the same steps: build a parameters object, open the matching dialog view
 * model through the MvvmCross navigation service, wait for that navigation to finish, then return
 * the image the dialog left on the same parameters object.
 */
using JALDATIX.Device.Camera;
using JALDATIX.IP.Webcam;
using MvvmCross;
using MvvmCross.Navigation;
using CALLAREL.Standard.ViewModels;
using System.Drawing;
using System.Threading.Tasks;

namespace CALLAREL.Standard.Helpers
{
    /// <summary>
    /// Opens the capture dialogs and hands back the accepted image, or null when the dialog was
    /// closed without one.
    /// </summary>
    public static class CameraCaptureHelper
    {
        /// <summary>
        /// The camera options go to the dialog unchanged; by default no region of interest is
        /// shown, there is no snap countdown and roiPercent is 1.
        /// </summary>
        public static async Task<Bitmap> CaptureImageAsync(GenericCamera camera, bool isRoiVisible = false, uint snapCountdown = 0, double roiPercent = 1d)
        {
            var parameters = new CameraCaptureDialogVMParameters(camera, isRoiVisible, snapCountdown, roiPercent);
            await Mvx.IoCProvider.Resolve<IMvxNavigationService>().Navigate<CameraCaptureDialogViewModel, CameraCaptureDialogVMParameters>(parameters);
            // This is read only after the awaited navigation, so it holds whatever the dialog set
            // before it closed.
            return parameters.CapturedImage;
        }

        public static async Task<Bitmap> CaptureWebcamAsync(Webcam webcam)
        {
            var parameters = new WebcamCaptureDialogVMParameters(webcam);
            await Mvx.IoCProvider.Resolve<IMvxNavigationService>().Navigate<WebcamCaptureDialogViewModel, WebcamCaptureDialogVMParameters>(parameters);
            return parameters.CapturedImage;
        }
    }
}
