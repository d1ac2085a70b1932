// Stand-in for Accord.NET: AForge's DoubleRange, a closed interval of doubles.
namespace AForge
{
    /// <summary>The closed interval [Min, Max].</summary>
    public struct DoubleRange
    {
        public DoubleRange(double min, double max)
        {
            Min = min;
            Max = max;
        }

        public double Min { get; }
        public double Max { get; }
    }
}
