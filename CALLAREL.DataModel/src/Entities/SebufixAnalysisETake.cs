/*
 * Camera-based Sebufix analysis take; it adds nothing to CameraAnalysisETakeBase.
 */
namespace CALLAREL.DataModel.Entities
{
    public class SebufixAnalysisETake : CameraAnalysisETakeBase
    {
    }
}
