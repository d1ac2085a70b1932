/*
 * Single-value measure point view model typed to its point: the concrete point goes to the base
 * constructor.
 */
using CALLAREL.DataModel.Serializables.MeasurePoint;

namespace CALLAREL.Standard.ViewModels.Serializables.MeasurePoint
{
    public class SingleValueMeasurePointViewModel<TMeasurePoint> : SingleValueMeasurePointViewModel
        where TMeasurePoint : class,ISingleValueMeasurePoint
    {
        /// <summary>
        /// Hides the base property; the as cast gives null if the base point is not a
        /// TMeasurePoint.
        /// </summary>
        public new TMeasurePoint MeasurePoint => base.MeasurePoint as TMeasurePoint;
        public SingleValueMeasurePointViewModel(TMeasurePoint measurePoint): base(measurePoint) { }
    }
}
