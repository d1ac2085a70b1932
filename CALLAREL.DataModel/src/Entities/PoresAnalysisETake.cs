/*
 * Camera-based take for pores analysis; it adds nothing to CameraAnalysisETakeBase.
 */
namespace CALLAREL.DataModel.Entities
{
    public class PoresAnalysisETake : CameraAnalysisETakeBase
    {
    }
}
