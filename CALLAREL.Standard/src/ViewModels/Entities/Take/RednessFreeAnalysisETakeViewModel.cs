/*
 * Maps MX18 probe events to single erythema values and appends each value to the current measure
 * point, whose interpretation range CreateMeasurePoint picks by age group and physical point.
 * Unlike the moisture, pigmentation and sebum takes, it takes no device and subscribes to no
 * device event of its own.
 */
using JALDATIX.ProbeFramework.Definitions.EventArgs.ProbeMeasurementEventArgs;
using JALDATIX.ProbeFramework.Serializables.ProbeSamples;
using JALDATIX.ProbeFramework.Serializables.ProbeWrapper;
using JALDATIX.Standard;
using JALDATIX.Standard.Mvx.ViewModels;
using CALLAREL.DataModel.Definitions.Enums;
using CALLAREL.DataModel.Entities;
using CALLAREL.DataModel.Serializables.MeasurementInterpretation;
using CALLAREL.DataModel.Serializables.MeasurePoint;
using CALLAREL.Standard.Containers;
using CALLAREL.Standard.Helpers;
using CALLAREL.Standard.Services;

namespace CALLAREL.Standard.ViewModels.Entities.Take
{
    /// <summary>
    /// View model for a redness take. Shares the MX18 probe with pigmentation but records erythema.
    /// </summary>
    public class RednessFreeAnalysisETakeViewModel : ProbeSingleSkinAnalysisETakeViewModelBase<MX18Wrapper, BasicAnalysisValueContainer>
    {
        public override SkinAnalysisType SkinAnalysisType => SkinAnalysisType.Redness;

        public override bool AnalysisComplete => AnyMeasurePointPopulated;

        /// <summary>
        /// The wrapper and client default to null and go straight to the base; there is no device
        /// parameter.
        /// </summary>
        public RednessFreeAnalysisETakeViewModel(RednessAnalysisETake eTake, AgeGroup ageGroup, MX18Wrapper wrapper = null, MeasurementTcpClient mds3k = null)
            : base(eTake, ageGroup, wrapper, mds3k)
        {
        }

        /// <summary>
        /// Non-MX18 events and events without a sample give null and add no value.
        /// </summary>
        protected override BasicAnalysisValueContainer? ProvideMeasureValueFromProbeMeasurementEventArgs(SimpleProbeMeasurementEventArgsBase eventArgs)
        {
            // The type test lets events from other probe types fall through to null.
            if (eventArgs is MX18MeasurementEventArgs mX18MeasurementEventArgs)
            {
                MX18Sample? measuredSample = mX18MeasurementEventArgs.MeasuredSample;
                if (measuredSample is not null)
                {
                    // The same MX18 sample type gives melanin to the pigmentation take; this take
                    // reads erythema from it.
                    return new BasicAnalysisValueContainer(measuredSample.Erythema);
                }
            }
            return null;
        }

        protected override SingleValueMeasurePoint CreateMeasurePoint(AgeGroup ageGroup, PhysicalMeasurePoint physicalMeasurePoint, PhysicalMeasurePoint? visualMeasurePoint = null)
        {
            // Redness is judged against the sensitive-skin range for age group and measure point.
            MeasurementInterpretationRange requiredInterpretation = InterpretationsHelper.GetInterpretation(InterpretationCategory.Probe, SkinTypeInterpretation.Redness, ageGroup, physicalMeasurePoint);
            // The visual point may be null and is passed on unchanged.
            return new SingleValueMeasurePoint(SkinAnalysisType, requiredInterpretation, physicalMeasurePoint, visualMeasurePoint);
        }

        public override void AppendAnalysisValueToCurrentMeasurePoint(BasicAnalysisValueContainer newAnalysisValue)
        {
            // Discarded when no measure point is current.
            if (base.CurrentMeasurePoint != null)
            {
                // Unlike the sebum take, this path has no cap of 10 readings, so every value
                // reaching here is appended.
                base.CurrentMeasurePoint.AppendValue(newAnalysisValue.Value);
            }
        }
    }
}
