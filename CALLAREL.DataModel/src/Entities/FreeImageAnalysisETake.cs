namespace CALLAREL.DataModel.Entities
{
    /// <summary>
    /// Free image take based on camera image measure points.
    /// </summary>
    public class FreeImageAnalysisETake : CameraAnalysisETakeBase
    {
    }
}
