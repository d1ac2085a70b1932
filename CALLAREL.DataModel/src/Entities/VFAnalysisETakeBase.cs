/*
 * Non-abstract base for VF takes whose points are IVisiofaceMeasurePoint. It adds a capture angle
 * as a virtual property over a private field.
 */
using CALLAREL.DataModel.Definitions.Enums;
using CALLAREL.DataModel.Serializables;
using CALLAREL.DataModel.Serializables.MeasurePoint;

namespace CALLAREL.DataModel.Entities
{
    /// <summary>
    /// Base class only used for inheritance
    /// </summary>
    public class VFAnalysisETakeBase : SkinAnalysisETakeBase<IVisiofaceMeasurePoint>
    {
        private VisiofaceAngle _captureAngle;
        public virtual VisiofaceAngle CaptureAngle
        {
            get => _captureAngle;
            set => _captureAngle = value;
        }
    }
}
