/*
 * Extends the dual-value image view model with a list of ROI polygon view models for a Visioface
 * dual-value point. The list is built from the model's ROIs in the constructor, and the point is
 * also exposed through the Visioface interface. ROIs is re-raised after values are cleared.
 */
using CALLAREL.Standard.ViewModels.Serializables.ROI;

namespace CALLAREL.Standard.ViewModels.Serializables.MeasurePoint
{
    public class DualValueVisiofaceMeasurePointViewModel
        : DualValueImageMeasurePointViewModel<DataModel.Serializables.MeasurePoint.DualValueVisiofaceMeasurePoint>
        , IVisiofaceMeasurePointViewModel
    {
        private List<ROIPolygonViewModel> _rois;
        /// <summary>
        /// This explicit interface member returns the same typed MeasurePoint as the interface
        /// type.
        /// </summary>
        DataModel.Serializables.MeasurePoint.IVisiofaceMeasurePoint IImageMeasurePointViewModel<DataModel.Serializables.MeasurePoint.IVisiofaceMeasurePoint>.MeasurePoint => MeasurePoint;
        /// <summary>
        /// ROI列表
        /// </summary>
        public List<ROIPolygonViewModel> ROIs
        {
            get => _rois;
            internal set => SetProperty(ref _rois, value);
        }


        public DualValueVisiofaceMeasurePointViewModel(DataModel.Serializables.MeasurePoint.DualValueVisiofaceMeasurePoint measurePoint) : base(measurePoint)
        {
            SetROIs(measurePoint.ROIs);
        }

        /// <summary>
        /// 设置ROI列表
        /// </summary>
        /// <param name="rois">实体ROI列表</param>
        public void SetROIs(IEnumerable<DataModel.Serializables.ROI.ROIPolygon> rois)
        {
            // A null argument leaves ROIs unchanged, so the list stays null if the model had none
            // at construction. Three polygons give a new list of three wrappers, which replaces
            // the old list.
            if (rois != null)
            {
                ROIs = [.. rois.Select(c => new ROIPolygonViewModel(c))];
            }
        }

        protected override void ValuesCleared()
        {
            // The base clears and notifies the dual values first, and then ROIs is announced.
            base.ValuesCleared();

            RaisePropertyChanged(() => ROIs);
        }
    }
}
