/*
 * Base for region view models: forwards geometry reads to the wrapped ROIBase and notifies
 * listeners when the region is selected or its origin moves.
 */
using System.Drawing;
using JALDATIX.Standard.Classes;
using CALLAREL.DataModel.Serializables.ROI;

namespace CALLAREL.Standard.ViewModels.Serializables.ROI;

public abstract class ROIViewModelBase : Notifier
{
    public event EventHandler OriginPointChanged;
    public event EventHandler SelectedChanged;

    public ROIBase ROI { get; internal set; }

    public PointF OriginPoint => ROI.OriginPoint;
    public RectangleF? MaxBoundingRectangle => ROI.MaxBoundingRectangle;
    public PointF CenterPoint => ROI.CenterPoint;
    public double Width => ROI.Width;
    public double Height => ROI.Height;

    /// <summary>
    /// PropertyChanged is raised on every set, but SelectedChanged fires only when the value
    /// differs from the one read before the write.
    /// </summary>
    public bool IsSelected
    {
        get => ROI.IsSelected;
        set
        {
            var oldValue = IsSelected;
            ROI.IsSelected = value;
            RaisePropertyChanged(() => IsSelected);
            if (value != oldValue) OnSelectedChanged();
        }
    }

    public ROIViewModelBase(ROIBase roi)
    {
        ROI = roi;
    }

    /// <summary>
    /// The ROI is moved first, then the origin is announced. The same deltas are then handed to
    /// HandleOriginOffsetChanged so derived classes can move dependent state.
    /// </summary>
    public void OffsetOrigin(float deltaX, float deltaY)
    {
        ROI.OffsetOrigin(deltaX, deltaY);
        RaisePropertyChanged(() => OriginPoint);
        OnOriginPointChanged();
        HandleOriginOffsetChanged(deltaX, deltaY);
    }
    
    protected virtual void HandleOriginOffsetChanged(float deltaX, float deltaY){}

    protected void OnOriginPointChanged()
    {
        OriginPointChanged?.Invoke(this, null);
    }

    protected void OnSelectedChanged()
    {
        SelectedChanged?.Invoke(this, EventArgs.Empty);
    }
}
