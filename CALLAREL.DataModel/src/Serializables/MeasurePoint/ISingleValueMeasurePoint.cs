/*
 * Measure point whose readings are non-nullable doubles, appended or set one value at a time.
 */
using System.Collections.Generic;

namespace CALLAREL.DataModel.Serializables.MeasurePoint
{
    public interface ISingleValueMeasurePoint : IMeasurePoint
    {
        List<double> Values { get; }

        void AppendValue(double value);
        void SetValue(double value);
    }
}
