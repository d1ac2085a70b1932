/*
 * Turns PH905 probe samples into pH readings for a free analysis take. Unlike the moisture,
 * pigmentation and sebum variants, it takes no MDS device of its own; mds3k is only passed on to
 * the base constructor. Measure points carry the probe pH interpretation range for the age group
 * and physical point.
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
    public class PhValueFreeAnalysisETakeViewModel : ProbeSingleSkinAnalysisETakeViewModelBase<PH905Wrapper, BasicAnalysisValueContainer>
    {
        public override SkinAnalysisType SkinAnalysisType => SkinAnalysisType.PhValue;

        /// <summary>
        /// True as soon as any measure point has at least one value.
        /// </summary>
        public override bool AnalysisComplete => AnyMeasurePointPopulated;

        public PhValueFreeAnalysisETakeViewModel(PhValueAnalysisETake eTake, AgeGroup ageGroup, PH905Wrapper wrapper = null, MeasurementTcpClient mds3k = null)
            : base(eTake, ageGroup, wrapper, mds3k)
        {
        }

        /// <summary>
        /// Null for args that are not PH905 args or that carry no sample; otherwise the sample's
        /// PHValue is wrapped as is.
        /// </summary>
        protected override BasicAnalysisValueContainer? ProvideMeasureValueFromProbeMeasurementEventArgs(SimpleProbeMeasurementEventArgsBase eventArgs)
        {
            if (eventArgs is PH905MeasurementEventArgs pH905MeasurementEventArgs)
            {
                PH905Sample? measuredSample = pH905MeasurementEventArgs.MeasuredSample;
                if (measuredSample is not null)
                {
                    return new BasicAnalysisValueContainer(measuredSample.PHValue);
                }
            }
            return null;
        }

        /// <summary>
        /// The range is looked up by probe category, pH type, age group and physical point; the
        /// visual point is only passed through to the new measure point.
        /// </summary>
        protected override SingleValueMeasurePoint CreateMeasurePoint(AgeGroup ageGroup, PhysicalMeasurePoint physicalMeasurePoint, PhysicalMeasurePoint? visualMeasurePoint = null)
        {
            MeasurementInterpretationRange requiredInterpretation = InterpretationsHelper.GetInterpretation(InterpretationCategory.Probe, SkinTypeInterpretation.PhValue, ageGroup, physicalMeasurePoint);
            return new SingleValueMeasurePoint(SkinAnalysisType, requiredInterpretation, physicalMeasurePoint, visualMeasurePoint);
        }

        /// <summary>
        /// Does nothing when there is no current measure point, so the value is lost.
        /// </summary>
        public override void AppendAnalysisValueToCurrentMeasurePoint(BasicAnalysisValueContainer newAnalysisValue)
        {
            if (base.CurrentMeasurePoint != null)
            {
                base.CurrentMeasurePoint.AppendValue(newAnalysisValue.Value);
            }
        }
    }
}
