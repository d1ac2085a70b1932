using System.Drawing;

namespace CALLAREL.Standard.Containers
{
    /// <summary>
    /// A single value computed from an image, with the raw and result images.
    /// </summary>
    public class BasicImageAnalysisValueContainer : ImageAnalysisValueContainerBase
    {
        public double Value { get; }

        public BasicImageAnalysisValueContainer(double value, Bitmap rawImage, Bitmap resultImage)
            : base(rawImage, resultImage)
        {
            Value = value;
        }
    }
}
