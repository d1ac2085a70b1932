/*
 * Barrier analysis take that stores continuous-value probe measure points and adds no members of
 * its own.
 */
namespace CALLAREL.DataModel.Entities
{
    public class BarrierAnalysisETake : ProbeContinuousAnalysisETakeBase
    {
    }
}
