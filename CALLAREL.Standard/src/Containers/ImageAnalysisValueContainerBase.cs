using System.Drawing;

namespace CALLAREL.Standard.Containers
{
    /// <summary>
    /// Result of an image analysis: the raw input image and the result image. Disposing the
    /// container disposes both.
    /// </summary>
    public abstract class ImageAnalysisValueContainerBase : IImageAnalysisValueContainer
    {
        public Bitmap RawImage { get; }
        public Bitmap ResultImage { get; }

        protected ImageAnalysisValueContainerBase(Bitmap rawImage, Bitmap resultImage)
        {
            RawImage = rawImage;
            ResultImage = resultImage;
        }

        public void Dispose()
        {
            RawImage?.Dispose();
            ResultImage?.Dispose();
        }
    }
}
