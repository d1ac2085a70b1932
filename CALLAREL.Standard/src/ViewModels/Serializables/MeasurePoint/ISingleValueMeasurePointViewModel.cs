/*
 * Measure point view model whose values are plain numbers, kept in Values and changed through
 * AppendValue or SetValue.
 */
namespace CALLAREL.Standard.ViewModels.Serializables.MeasurePoint
{
    using System.Collections.Generic;

    using CALLAREL.DataModel.Serializables.MeasurePoint;

    public interface ISingleValueMeasurePointViewModel : IMeasurePointViewModel<ISingleValueMeasurePoint>
    {
        List<double> Values { get; }

        void AppendValue(double value);

        void SetValue(double value);
    }
}
