/*
 * Camera-based take for wrinkles analysis, which CrowsFeetAnalysisETake extends.
 */
namespace CALLAREL.DataModel.Entities
{
    public class WrinklesAnalysisETake : CameraAnalysisETakeBase
    {
    }
}
