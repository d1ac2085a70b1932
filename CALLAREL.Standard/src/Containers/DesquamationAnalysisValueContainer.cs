using System.Drawing;

namespace CALLAREL.Standard.Containers
{
    /// <summary>
    /// Desquamation analysis result: the amount and the evenness of the scaliness, with the raw and
    /// result images.
    /// </summary>
    public class DesquamationAnalysisValueContainer : ImageAnalysisValueContainerBase
    {
        public double DesquamationAmountValue { get; }
        public double DesquamationEvennessValue { get; }

        public DesquamationAnalysisValueContainer(double desquamationAmountValue, double desquamationEvennessValue, Bitmap rawImage, Bitmap resultImage)
            : base(rawImage, resultImage)
        {
            DesquamationAmountValue = desquamationAmountValue;
            DesquamationEvennessValue = desquamationEvennessValue;
        }
    }
}
