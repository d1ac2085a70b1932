/*
 * Typed image measure point view model: MeasurePoint is redeclared with the concrete point type
 * TMeasurePoint.
 */
using CALLAREL.DataModel.Serializables.MeasurePoint;

namespace CALLAREL.Standard.ViewModels.Serializables.MeasurePoint
{
    public interface IImageMeasurePointViewModel<TMeasurePoint> : IImageMeasurePointViewModel
        where TMeasurePoint : IImageMeasurePoint
    {
        new TMeasurePoint MeasurePoint { get; }
    }
}
