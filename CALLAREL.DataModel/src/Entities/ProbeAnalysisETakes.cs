using CALLAREL.DataModel.Serializables.MeasurePoint;

#pragma warning disable S101
namespace CALLAREL.DataModel.Entities
{
    /// <summary>
    /// Base class only used for inheritance
    /// </summary>
    public abstract class ProbeContinuousAnalysisETakeBase : SkinAnalysisETakeBase<ContinuousValueMeasurePoint>
    {
    }

    /// <summary>
    /// Base class only used for inheritance
    /// </summary>
    public abstract class ProbeSingleAnalysisETakeBase : SkinAnalysisETakeBase<SingleValueMeasurePoint>
    {
    }
}
