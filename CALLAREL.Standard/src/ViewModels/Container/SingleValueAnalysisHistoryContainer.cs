/*
 * Closes the generic history container over sequences whose timestamped entries each hold a single
 * InterpretationRemarkContainer, the single-interpretation counterpart of the multi-value
 * container.
 */
using CALLAREL.DataModel.Definitions.Enums;
using CALLAREL.Standard.Containers;
using CALLAREL.Standard.ViewModels.Serializables.MeasurementInterpretation;
using System.Collections.Generic;

namespace CALLAREL.Standard.ViewModels.Container
{
    public class SingleValueAnalysisHistoryContainer
        : AnalysisHistoryContainerBase<IEnumerable<HistoryValueTimeStamp<InterpretationRemarkContainer>>>
    {
        /// <summary>
        /// Only forwards its arguments, and the generic base stores them with the values assigned
        /// last.
        /// </summary>
        public SingleValueAnalysisHistoryContainer(SkinTypeInterpretation interpretationType, InterpretationCategory interpretationCategory, PhysicalMeasurePoint measurePoint, MeasurementInterpretationRangeViewModel interpretationRange, IEnumerable<HistoryValueTimeStamp<InterpretationRemarkContainer>> values)
            : base(interpretationType, interpretationCategory, measurePoint, interpretationRange, values)
        {
        }
    }
}
