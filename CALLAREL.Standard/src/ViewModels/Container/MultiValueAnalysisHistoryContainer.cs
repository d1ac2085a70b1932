/*
 * Closes the generic history container over sequences whose timestamped entries each carry a list
 * of InterpretationRemarkContainer, so one timestamp can hold several interpretations with
 * remarks.
 */
using CALLAREL.DataModel.Definitions.Enums;
using CALLAREL.Standard.Containers;
using CALLAREL.Standard.ViewModels.Serializables.MeasurementInterpretation;
using System.Collections.Generic;

namespace CALLAREL.Standard.ViewModels.Container
{
    public class MultiValueAnalysisHistoryContainer
        : AnalysisHistoryContainerBase<IEnumerable<HistoryValueTimeStamp<List<InterpretationRemarkContainer>>>>
    {
        /// <summary>
        /// Adds no state of its own and forwards all five arguments to the generic base, which
        /// stores the values through its typed Values setter.
        /// </summary>
        public MultiValueAnalysisHistoryContainer(SkinTypeInterpretation interpretationType, InterpretationCategory interpretationCategory, PhysicalMeasurePoint measurePoint, MeasurementInterpretationRangeViewModel interpretationRange, IEnumerable<HistoryValueTimeStamp<List<InterpretationRemarkContainer>>> values)
            : base(interpretationType, interpretationCategory, measurePoint, interpretationRange, values)
        {
        }
    }
}
