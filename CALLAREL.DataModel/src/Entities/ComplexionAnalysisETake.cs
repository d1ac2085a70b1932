/*
 * Camera-based take for complexion analysis; it adds nothing to CameraAnalysisETakeBase.
 */
namespace CALLAREL.DataModel.Entities
{
    public class ComplexionAnalysisETake : CameraAnalysisETakeBase
    {
    }
}
