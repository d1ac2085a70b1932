/*
 * Turns measure point models into their view models by runtime type, either for one point or for a
 * whole sequence, which is mapped eagerly into a new list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CALLAREL.DataModel.Serializables.MeasurePoint;

namespace CALLAREL.Standard.ViewModels.Serializables.MeasurePoint
{
    /// <summary>
    /// Creates the view model that matches the type of a measure point. Derived types are tested
    /// before their bases.
    /// </summary>
    public static class MeasurePointViewModelFactory
    {
        /// <summary>
        /// The switch takes the first matching arm, so a Visioface point never reaches the plain
        /// image or value arms; a null point or an unlisted type throws NotSupportedException, with
        /// a null message for null.
        /// </summary>
        public static IMeasurePointViewModel GetGenericMeasurePointViewModel(IMeasurePoint measurePoint) => measurePoint switch
        {
            SingleValueVisiofaceMeasurePoint mp => new SingleValueVisiofaceMeasurePointViewModel(mp),
            DualValueVisiofaceMeasurePoint mp => new DualValueVisiofaceMeasurePointViewModel(mp),
            SingleValueImageMeasurePoint mp => new SingleValueImageMeasurePointViewModel(mp),
            DualValueImageMeasurePoint mp => new DualValueImageMeasurePointViewModel(mp),
            ISingleValueMeasurePoint mp => new SingleValueMeasurePointViewModel(mp),
            DualValueMeasurePoint mp => new DualValueMeasurePointViewModel(mp),
            ContinuousValueMeasurePoint mp => new ContinuousValueMeasurePointViewModel(mp),
            _ => throw new NotSupportedException(measurePoint?.GetType().Name)
        };

        public static List<IMeasurePointViewModel> GetGenericMeasurePointViewModels(IEnumerable<IMeasurePoint> measurePoints)
            => measurePoints.Select(GetGenericMeasurePointViewModel).ToList();
    }
}
