/*
 * Carries a webcam into a capture dialog; the captured bitmap stays null until it is assigned.
 */
using JALDATIX.IP.Webcam;
using System.Drawing;

namespace CALLAREL.Standard.ViewModels;
public class WebcamCaptureDialogVMParameters
{
    public Webcam Webcam { get; set; }
    public Bitmap CapturedImage { get; set; }

    public WebcamCaptureDialogVMParameters(Webcam webcam)
    {
        Webcam = webcam;
    }
}
