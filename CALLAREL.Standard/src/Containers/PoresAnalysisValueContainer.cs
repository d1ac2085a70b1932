using System.Drawing;

namespace CALLAREL.Standard.Containers
{
    /// <summary>
    /// Pores analysis result: the shares of small and of big pores, with the raw and result images.
    /// </summary>
    public class PoresAnalysisValueContainer : ImageAnalysisValueContainerBase
    {
        public double PoresSmallValue { get; }
        public double PoresBigValue { get; }

        public PoresAnalysisValueContainer(double poresSmallValue, double poresBigValue, Bitmap rawImage, Bitmap resultImage)
            : base(rawImage, resultImage)
        {
            PoresSmallValue = poresSmallValue;
            PoresBigValue = poresBigValue;
        }
    }
}
