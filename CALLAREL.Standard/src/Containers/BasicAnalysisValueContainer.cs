/*
 * Wraps one measured number; DefiningValue hands back that same number unchanged.
 */
namespace CALLAREL.Standard.Containers
{
    /// <summary>
    /// A single measured value.
    /// </summary>
    public class BasicAnalysisValueContainer : IAnalysisValueContainer
    {
        public double Value { get; }
        public double DefiningValue => Value;

        public BasicAnalysisValueContainer(double value)
        {
            Value = value;
        }
    }
}
