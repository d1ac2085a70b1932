/*
 * Gives measure-point view models a typed view of the point they pass to the non-generic base.
 */
using CALLAREL.DataModel.Serializables.MeasurePoint;
using CALLAREL.DataModel.Serializables.ROI;
using JALDATIX.IP.FastImage;

namespace CALLAREL.Standard.ViewModels.Serializables.MeasurePoint
{
    public abstract class MeasurePointViewModelBase<TMeasurePoint> : MeasurePointViewModelBase
        where TMeasurePoint : class, IMeasurePoint
    {
        /// <summary>
        /// The `as` cast yields null instead of throwing if the base's point is not a
        /// TMeasurePoint.
        /// </summary>
        public TMeasurePoint MeasurePoint => base.MeasurePoint as TMeasurePoint;

        public MeasurePointViewModelBase(TMeasurePoint measurePoint) : base(measurePoint)
        {
        }
    }
}
