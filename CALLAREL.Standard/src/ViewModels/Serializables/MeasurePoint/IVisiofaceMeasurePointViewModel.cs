/*
 * Image measure point view model for Visioface measure points that also exposes the regions of
 * interest as polygon view models.
 */
using System.Collections.Generic;

using CALLAREL.DataModel.Serializables;
using CALLAREL.DataModel.Serializables.MeasurePoint;

namespace CALLAREL.Standard.ViewModels.Serializables.MeasurePoint
{
    using CALLAREL.Standard.ViewModels.Serializables.ROI;
    
    public interface IVisiofaceMeasurePointViewModel : IImageMeasurePointViewModel<IVisiofaceMeasurePoint>
    {
        List<ROIPolygonViewModel> ROIs { get; }
    }
}
