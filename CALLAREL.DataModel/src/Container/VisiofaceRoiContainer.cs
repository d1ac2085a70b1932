/*
 * Pairs a VisiofaceAngle with a list of ROIPolygon outlines.
 */
using CALLAREL.DataModel.Definitions.Enums;
using CALLAREL.DataModel.Serializables.MeasurementInterpretation;
using CALLAREL.DataModel.Serializables.ROI;
using System.Collections.Generic;

namespace CALLAREL.DataModel.Container
{
    public class VisiofaceRoiContainer
    {
        public VisiofaceAngle Angle { get; set; }

        public List<ROIPolygon> Rois { get; set; }

        public VisiofaceRoiContainer(VisiofaceAngle angle,
            IEnumerable<ROIPolygon> rois)
        {
            Angle = angle;
            // Copies the items into a new list, so adding to or removing from the caller's
            // collection later leaves Rois unchanged; a null rois throws.
            Rois = new List<ROIPolygon>(rois);
        }
    }
}
