/*
 * Camera-based take for desquamation analysis; it adds nothing to CameraAnalysisETakeBase.
 */
namespace CALLAREL.DataModel.Entities
{
    public class DesquamationAnalysisETake : CameraAnalysisETakeBase
    {
    }
}
