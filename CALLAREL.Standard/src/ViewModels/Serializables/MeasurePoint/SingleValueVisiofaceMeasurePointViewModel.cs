/*
 * Wraps a single-value visioface measure point for binding and adds a list of ROI polygon view
 * models built from the point's ROIs. The constructor fills that list through SetROIs, and later
 * calls replace it the same way. Clearing values runs the base handling first and then announces
 * ROIs so bound views re-read it.
 */
namespace CALLAREL.Standard.ViewModels.Serializables.MeasurePoint;

using System.Collections.Generic;
using System.Linq;
using CALLAREL.DataModel.Serializables.MeasurePoint;
using CALLAREL.DataModel.Serializables.ROI;
using CALLAREL.Standard.ViewModels.Serializables.ROI;

/// <summary>
/// View model for <see cref="SingleValueVisiofaceMeasurePoint"/>.
/// </summary>
public class SingleValueVisiofaceMeasurePointViewModel : SingleValueImageMeasurePointViewModel<SingleValueVisiofaceMeasurePoint>, IVisiofaceMeasurePointViewModel
{
    private List<ROIPolygonViewModel> _rois;
    /// <summary>
    /// The explicit interface member exposes the typed measure point as an IVisiofaceMeasurePoint.
    /// </summary>
    IVisiofaceMeasurePoint IImageMeasurePointViewModel<IVisiofaceMeasurePoint>.MeasurePoint => MeasurePoint;

    /// <summary>
    /// List of rois used for measurements.
    /// </summary>
    public List<ROIPolygonViewModel> ROIs
    {
        get => _rois;
        internal set => SetProperty( ref _rois, value );
    }

    /// <inheritdoc />
    public SingleValueVisiofaceMeasurePointViewModel( SingleValueVisiofaceMeasurePoint measurePoint ) : base( measurePoint )
    {
        SetROIs( measurePoint.ROIs );
    }

    /// <inheritdoc />
    public void SetROIs( IEnumerable<ROIPolygon>? rois )
    {
        // A null input leaves ROIs as it was, so a model without ROIs keeps the list null after
        // construction.
        if( rois != null )
        {
            // Each call builds a new list of fresh wrappers and replaces the old one; it does not
            // merge.
            ROIs = rois.Select( c => new ROIPolygonViewModel( c ) ).ToList();
        }
    }

    /// <inheritdoc />
    protected override void ValuesCleared()
    {
        base.ValuesCleared();
        RaisePropertyChanged( () => ROIs );
    }
}
