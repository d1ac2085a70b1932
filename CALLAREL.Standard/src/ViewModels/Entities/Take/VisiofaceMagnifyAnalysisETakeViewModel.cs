namespace CALLAREL.Standard.ViewModels.Entities.Take;

using DataModel.Entities;
using DataModel.Definitions.Enums;
using Helpers;

using JALDATIX.IP.Extensions;
using System.Drawing;
using System.Threading.Tasks;

/// <summary>
/// Magnified views of one Visioface capture: a copy of the raw image, the UV image (enhanced
/// contrast of bright skin details) and the redness image, each stored as a file in the temp folder.
/// </summary>
public class VisiofaceMagnifyAnalysisETakeViewModel : ETakeViewModelBase<VFMagnifyETake>, IDisposable
{
    public VisiofaceAngle CaptureAngle => ETake.CaptureAngle;
    public string RawImagePath => ETake.RawImagePath;
    public string UvImagePath => ETake.UvImagePath;
    public string RednessImagePath => ETake.RednessImagePath;

    public VisiofaceMagnifyAnalysisETakeViewModel( VFMagnifyETake eTake )
        : base( eTake )
    {
    }

    public Task SetRawImageAndCreateMagnifyImagesAsync( string filepathOfImage ) =>
        Task.Run( () => SetRawImageAndCreateMagnifyImages( filepathOfImage ) );

    public void SetRawImageAndCreateMagnifyImages( string filepathOfImage )
    {
        using var rawImage = new Bitmap( filepathOfImage );
        new ImageAnalyzer.UVImage( Common.ColorChannel.Green, 2, 1.5 ).Calculate( rawImage, out var uvImage );
        var redness = new ImageAnalyzer.Redness( false ).Calculate( rawImage );
        redness.ColorBrownImage?.Dispose();
        using var rednessImage = redness.ColorRednessImage;

        ETake.RawImagePath = rawImage.SaveCompressed( 90, FileStructureHelper.TempFolder, prefix: "raw" );
        ETake.UvImagePath = uvImage.SaveCompressed( 90, FileStructureHelper.TempFolder, prefix: "uv" );
        ETake.RednessImagePath = rednessImage.SaveCompressed( 90, FileStructureHelper.TempFolder, prefix: "redness" );
        uvImage.Dispose();

        RaisePropertyChanged( nameof( RawImagePath ) );
        RaisePropertyChanged( nameof( UvImagePath ) );
        RaisePropertyChanged( nameof( RednessImagePath ) );
    }

    /// <summary>
    /// Holds no bitmaps: the images are files, which a saved session moves to the customer's folder.
    /// </summary>
    public void Dispose()
    {
    }
}
