namespace CALLAREL.DataModel.Entities
{
    /// <summary>
    /// Elasticity take based on probe points with continuous values.
    /// </summary>
    public class ElasticityAnalysisETake : ProbeContinuousAnalysisETakeBase
    {
    }
}
