using JALDATIX.Device.Camera;
using System.Drawing;

namespace CALLAREL.Standard.ViewModels;
public class CameraCaptureDialogVMParameters
{
    public GenericCamera Camera { get; set; }
    /// <summary>
    /// Seconds counted down before the snap; zero snaps at once.
    /// </summary>
    public uint SnapCountdown { get; set; }
    /// <summary>
    /// Share of width and height of the centred region kept when <see cref="IsRoiVisible"/> is set.
    /// </summary>
    public double RoiPercent { get; set; }
    public bool IsRoiVisible { get; set; }
    /// <summary>
    /// Null until an image is accepted, so callers must check before use.
    /// </summary>
    public Bitmap CapturedImage { get; set; }

    public CameraCaptureDialogVMParameters(GenericCamera camera, bool isRoiVisible = false, uint snapCountdown = 0, double roiPercent = 1d)
    {
        Camera = camera;
        IsRoiVisible = isRoiVisible;
        SnapCountdown = snapCountdown;
        RoiPercent = roiPercent;
    }
}
