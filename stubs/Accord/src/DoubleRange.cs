// Stand-in for Accord.NET: AForge's DoubleRange, a closed interval of doubles.
namespace AForge
{
    /// <summary>The range Gaussian.Estimate hands out; the callers do not read its bounds.</summary>
    public struct DoubleRange
    {
    }
}
