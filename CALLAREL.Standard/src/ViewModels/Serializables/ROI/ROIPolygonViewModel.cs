/*
 * Exposes a polygon region's vertex list for binding and moves the whole polygon or a single
 * vertex. After every change it re-announces the points and all geometry derived from them, such
 * as origin, centre and size.
 */
using System.Collections.ObjectModel;
using System.Drawing;
using CALLAREL.DataModel.Serializables.ROI;

namespace CALLAREL.Standard.ViewModels.Serializables.ROI;

public class ROIPolygonViewModel : ROIViewModelBase<ROIPolygon>
{
    public List<PointF> Points
    {
        get => ROI.Points;
        set
        {
            ROI.Points = value;
            OnPointsChanged();
        }
    }

    /// <summary>
    /// Each read copies Points into a new collection, so edits to it never reach the ROI.
    /// </summary>
    public ObservableCollection<PointF> ObservablePoints
    {
        get
        {
            var observablePoints = new ObservableCollection<PointF>();
            foreach (var point in Points)
            {
                observablePoints.Add(point);
            }

            return observablePoints;
        }
    }

    public ROIPolygonViewModel(ROIPolygon roi) : base(roi)
    {
    }

    public void OffsetPoints(float deltaX, float deltaY)
    {
        ROI.OffsetPoints(deltaX, deltaY);
        OnPointsChanged();
    }

    public void OffsetPoint(PointF point, float deltaX, float deltaY)
    {
        ROI.OffsetPoint(point, deltaX, deltaY);
        OnPointsChanged();
    }

    /// <summary>
    /// Moving vertices can change the bounding box, so origin, centre, width and height are
    /// re-announced with the points.
    /// </summary>
    private void OnPointsChanged()
    {
        RaisePropertyChanged(() => Points);
        RaisePropertyChanged(() => ObservablePoints);
        RaisePropertyChanged(() => OriginPoint);
        RaisePropertyChanged(() => CenterPoint);
        RaisePropertyChanged(() => Width);
        RaisePropertyChanged(() => Height);
    }

    public bool IsPointInside(PointF point)
    {
        return ROI.IsPointInside(point);
    }
}
