/*
 * Inherits everything from WrinklesAnalysisETake, a camera-based take, without adding members.
 */
namespace CALLAREL.DataModel.Entities
{
    public class CrowsFeetAnalysisETake : WrinklesAnalysisETake
    {

    }
}
