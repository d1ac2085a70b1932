using System.Drawing;

namespace CALLAREL.Standard.Containers
{
    /// <summary>
    /// Spots analysis result: the share of distinct spots and of spot structures, with the raw and
    /// result images.
    /// </summary>
    public class SpotsAnalysisValueContainer : ImageAnalysisValueContainerBase
    {
        public double SpotsAmountValue { get; }
        public double SpotStructuresValue { get; }

        public SpotsAnalysisValueContainer(double spotsAmountValue, double spotStructuresValue, Bitmap rawImage, Bitmap resultImage)
            : base(rawImage, resultImage)
        {
            SpotsAmountValue = spotsAmountValue;
            SpotStructuresValue = spotStructuresValue;
        }
    }
}
