/*
 * Contract for a container exposing the analysis result value that defines it.
 */
namespace CALLAREL.Standard.Containers
{
    public interface IAnalysisValueContainer
    {
        double DefiningValue { get; }
    }
}
