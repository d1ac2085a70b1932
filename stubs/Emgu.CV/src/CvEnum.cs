// Stand-in for Emgu.CV (OpenCV wrapper): the enums the callers pass (values as in OpenCV), done on managed arrays.
namespace Emgu.CV.CvEnum
{
    // Only bicubic is asked for by the callers.
    public enum Inter { Cubic = 2 }

    public enum DepthType { Default = -1, Cv8U = 0, Cv16S = 3, Cv64F = 6 }

    public enum RetrType { External = 0, List = 1 }

    public enum ChainApproxMethod { ChainApproxSimple = 2 }

    public enum AdaptiveThresholdType { MeanC = 0 }

    public enum ThresholdType { Binary = 0, BinaryInv = 1 }

    public enum BorderType { Reflect101 = 4 }

    public enum LineType { EightConnected = 8 }
}
