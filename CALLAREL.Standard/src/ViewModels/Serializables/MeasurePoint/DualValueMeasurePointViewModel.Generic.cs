/*
 * A generic layer over DualValueMeasurePointViewModel that exposes the wrapped measure point as
 * TMeasurePoint, the type its constructor requires.
 */
using CALLAREL.DataModel.Serializables.MeasurePoint;

namespace CALLAREL.Standard.ViewModels.Serializables.MeasurePoint;

public class DualValueMeasurePointViewModel<TMeasurePoint> : DualValueMeasurePointViewModel
    where TMeasurePoint : DualValueMeasurePoint
{
    public new TMeasurePoint MeasurePoint => base.MeasurePoint as TMeasurePoint;
    public DualValueMeasurePointViewModel(TMeasurePoint measurePoint) : base(measurePoint) { }
}
