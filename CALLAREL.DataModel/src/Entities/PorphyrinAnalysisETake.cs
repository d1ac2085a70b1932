/*
 * Camera-based take for porphyrin analysis; it adds nothing to CameraAnalysisETakeBase.
 */
namespace CALLAREL.DataModel.Entities
{
    public class PorphyrinAnalysisETake : CameraAnalysisETakeBase
    {
    }
}
