/*
 * Image measure point that also holds a list of ROI polygons, set through SetROIs.
 */
using System.Collections.Generic;
using CALLAREL.DataModel.Serializables.ROI;

namespace CALLAREL.DataModel.Serializables.MeasurePoint
{
    public interface IVisiofaceMeasurePoint:IImageMeasurePoint,IMeasurePoint
    {
        List<ROIPolygon> ROIs { get; }

        void SetROIs(List<ROIPolygon> rois);
    }
}
