/*
 * Holds the history of one measured skin-type interpretation for display. It records the
 * interpretation type and category, the physical measure point, the interpretation range that
 * applies and a sequence of timestamped values. The non-generic base keeps every field and passes
 * each write through Notifier's SetProperty. Its setters are internal, so only code in this
 * assembly can change them after construction. The generic subclass hides Values with a typed
 * version that reads and writes the same base field, so code holding either type sees the same
 * sequence. The non-generic constructor leaves Values unset, and the generic constructor fills it
 * after the base constructor has run.
 */
using JALDATIX.Standard.Classes;
using CALLAREL.DataModel.Definitions.Enums;
using CALLAREL.Standard.Containers;
using CALLAREL.Standard.ViewModels.Serializables.MeasurementInterpretation;
using System.Collections.Generic;

namespace CALLAREL.Standard.ViewModels.Container
{
    /// <summary>
    /// Abstract, so it is only built through a subclass. Consumers that do not need the concrete
    /// value type can bind to this type and read Values as plain IValueTimeStamp items.
    /// </summary>
    public abstract class AnalysisHistoryContainerBase : Notifier
    {        
        #region interpretation type

        SkinTypeInterpretation runtime_interpretationType;

        /// <summary>
        /// <see cref="SkinTypeInterpretation"/> type referring to values of this container.
        /// </summary>
        public SkinTypeInterpretation InterpretationType { get => runtime_interpretationType; internal set => SetProperty(ref runtime_interpretationType, value, nameof(InterpretationType)); }

        #endregion

        #region interpretation category

        InterpretationCategory runtime_interpretationCategory;

        /// <summary>
        /// <see cref="InterpretationCategory"/> of the <see cref="InterpretationType"/>.
        /// </summary>
        public InterpretationCategory InterpretationCategory { get => runtime_interpretationCategory; internal set => SetProperty(ref runtime_interpretationCategory, value, nameof(InterpretationCategory)); }

        #endregion

        #region measure point

        PhysicalMeasurePoint runtime_measurePoint;

        /// <summary>
        /// Get the <see cref="PhysicalMeasurePoint"/> which the <see cref="Values"/> refer to.
        /// </summary>
        public PhysicalMeasurePoint MeasurePoint { get => runtime_measurePoint; internal set => SetProperty(ref runtime_measurePoint, value, nameof(MeasurePoint)); }

        #endregion

        #region interpretation range

        MeasurementInterpretationRangeViewModel runtime_interpretationRange;

        /// <summary>
        /// Get the <see cref="MeasurementInterpretationRangeViewModel"/> of this <see cref="Values"/>.
        /// </summary>
        public MeasurementInterpretationRangeViewModel InterpretationRange { get => runtime_interpretationRange; internal set => SetProperty(ref runtime_interpretationRange, value, nameof(InterpretationRange)); }

        #endregion

        #region values

        /// <summary>
        /// Stays null until a generic subclass constructor assigns it, because the constructor
        /// below takes no values.
        /// </summary>
        IEnumerable<IValueTimeStamp> runtime_values;

        /// <summary>
        /// Get the <see cref="IValueTimeStamp"/> values of this container.
        /// </summary>
        public IEnumerable<IValueTimeStamp> Values { get => runtime_values; internal set => SetProperty(ref runtime_values, value, nameof(Values)); }

        #endregion

        #region ctor

        public AnalysisHistoryContainerBase(
            SkinTypeInterpretation interpretationType,
            InterpretationCategory interpretationCategory,
            PhysicalMeasurePoint measurePoint,
            MeasurementInterpretationRangeViewModel interpretationRange)
        {
            InterpretationType = interpretationType;
            InterpretationCategory = interpretationCategory;
            MeasurePoint = measurePoint;
            InterpretationRange = interpretationRange;
        }

        #endregion
    }

    /// <summary>
    /// TEnumerable fixes the concrete sequence type, here a sequence of HistoryValueTimeStamp of
    /// one remark container or of a list of them, as the two concrete containers choose. The hiding
    /// Values getter casts the base field back to TEnumerable, so it relies on that field holding a
    /// TEnumerable, as the setter and constructor here store.
    /// </summary>
    public abstract class AnalysisHistoryContainerBase<TEnumerable> : AnalysisHistoryContainerBase
        where TEnumerable : IEnumerable<IValueTimeStamp>
    {

        #region values

        /// <summary>
        /// Get the <typeparamref name="TEnumerable"/>.
        /// </summary>
        public new TEnumerable Values { get => (TEnumerable)base.Values; internal set { base.Values = value; RaisePropertyChanged(nameof(Values)); } }

        #endregion

        #region ctor

        public AnalysisHistoryContainerBase(
            SkinTypeInterpretation interpretationType,
            InterpretationCategory interpretationCategory,
            PhysicalMeasurePoint measurePoint,
            MeasurementInterpretationRangeViewModel interpretationRange,
            TEnumerable values)
            : base(interpretationType, interpretationCategory, measurePoint, interpretationRange)
        {
            // Goes through the typed setter, so the value lands in the base field and a Values
            // change is raised after the four base properties are already set.
            Values = values;
        }
        #endregion
    }
}
