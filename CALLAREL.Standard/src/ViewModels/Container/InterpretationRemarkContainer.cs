using JALDATIX.Standard.Classes;
using CALLAREL.Standard.ViewModels.Serializables.MeasurementInterpretation;

namespace CALLAREL.Standard.ViewModels.Container
{
    /// <summary>
    /// A combination of an interpretation and its remark.
    /// </summary>
    public class InterpretationRemarkContainer : Notifier
    {
        #region interpretation

        /// <summary>
        /// An interpretation range paired with the text that describes it for one value.
        /// </summary>
        MeasurementInterpretationRangeViewModel runtime_interpretation;

        /// <summary>
        /// Get the <see cref="MeasurementInterpretationRangeViewModel"/> of the interpretation.
        /// </summary>
        public MeasurementInterpretationRangeViewModel Interpretation { get => runtime_interpretation; internal set => SetProperty(ref runtime_interpretation, value, nameof(Interpretation)); }

        #endregion

        #region remark

        string runtime_remark;

        /// <summary>
        /// Get the remark/description of the interpretation.
        /// </summary>
        public string Remark { get => runtime_remark; internal set => SetProperty(ref runtime_remark, value, nameof(Remark)); }

        #endregion

        #region ctor

        /// <summary>
        /// Both values are stored as given, without null checks.
        /// </summary>
        public InterpretationRemarkContainer(MeasurementInterpretationRangeViewModel interpretation, string remark)
        {
            Interpretation = interpretation;
            Remark = remark;
        }

        #endregion
    }
}
