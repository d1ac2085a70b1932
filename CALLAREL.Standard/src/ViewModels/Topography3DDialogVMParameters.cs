using System.Drawing;

namespace CALLAREL.Standard.ViewModels;
/// <summary>
/// Parameters of the 3D topography dialogs: the image whose grey levels give the heights, an
/// optional texture drawn over the surface, and how strongly the heights are scaled.
/// </summary>
public class Topography3DDialogVMParameters
{
    public Bitmap RawImage { get; }
    /// <summary>
    /// Drawn over the surface instead of <see cref="RawImage"/> when set.
    /// </summary>
    public Bitmap TextureImage { get; }
    public double Roughness { get; }
    /// <summary>
    /// Blur radius of the height map.
    /// </summary>
    public int Blur { get; } = 2;
    /// <summary>
    /// Null until the dialog saves an image.
    /// </summary>
    public Bitmap ImageToSave { get; set; }

    public Topography3DDialogVMParameters(bool useAs3dVisualization, Bitmap image, Bitmap analysisMask, double xPitch)
    {
        RawImage = image;
        TextureImage = analysisMask;
        Roughness = xPitch;
    }

    public Topography3DDialogVMParameters(bool useInternalAnalyzedBitmap, Bitmap bitmap, Bitmap olucData, double zScaleFactor, int comboSelectionIndex, PeakType spotDetectionMode)
        : this(useInternalAnalyzedBitmap, bitmap, olucData, zScaleFactor)
    {
    }
}
