/*
 * Camera-based take for spots analysis; it adds nothing to CameraAnalysisETakeBase.
 */
namespace CALLAREL.DataModel.Entities
{
    public class SpotsAnalysisETake : CameraAnalysisETakeBase
    {
    }
}
