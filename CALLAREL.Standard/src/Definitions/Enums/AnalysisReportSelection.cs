/*
 * The three parts of an analysis report that can be selected.
 */
namespace CALLAREL.Standard.Definitions.Enums
{
    public enum AnalysisReportSelection
    {
        Summary,
        Details,
        ProductRecommendation
    }
}
