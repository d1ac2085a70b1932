/*
 * Reuses TemperatureAnalysisETake, a single-value probe take, without adding members.
 */
namespace CALLAREL.DataModel.Entities
{
    public class MicrocirculationAnalysisETake : TemperatureAnalysisETake
    {
    }
}
