/*
 * Temperature take that stores single-value probe measure points and adds no members.
 */
namespace CALLAREL.DataModel.Entities
{
    public class TemperatureAnalysisETake : ProbeSingleAnalysisETakeBase
    {
    }
}
