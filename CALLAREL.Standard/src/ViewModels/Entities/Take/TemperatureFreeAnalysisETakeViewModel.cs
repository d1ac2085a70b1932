/*
 * Turns ST500 probe samples into temperature readings for a free analysis take, storing the value
 * in degrees Celsius. It takes no MDS device of its own; mds3k only goes to the base constructor.
 * Measure points use a static temperature range chosen by physical point alone.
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
    public class TemperatureFreeAnalysisETakeViewModel : ProbeSingleSkinAnalysisETakeViewModelBase<ST500Wrapper, BasicAnalysisValueContainer>
    {
        public override SkinAnalysisType SkinAnalysisType => SkinAnalysisType.Temperature;

        /// <summary>
        /// True once any measure point holds at least one reading.
        /// </summary>
        public override bool AnalysisComplete => AnyMeasurePointPopulated;

        public TemperatureFreeAnalysisETakeViewModel(TemperatureAnalysisETake eTake, AgeGroup ageGroup, ST500Wrapper wrapper = null, MeasurementTcpClient mds3k = null)
            : base(eTake, ageGroup, wrapper, mds3k)
        {
        }

        /// <summary>
        /// Only ST500 args with a sample give a value; the sample's temperature is read in Celsius,
        /// so stored values and ranges share that unit.
        /// </summary>
        protected override BasicAnalysisValueContainer? ProvideMeasureValueFromProbeMeasurementEventArgs(SimpleProbeMeasurementEventArgsBase eventArgs)
        {
            if (eventArgs is ST500MeasurementEventArgs sT500MeasurementEventArgs)
            {
                ST500Sample? measuredSample = sT500MeasurementEventArgs.MeasuredSample;
                if (measuredSample is not null)
                {
                    return new BasicAnalysisValueContainer(measuredSample.Temperature.Celsius);
                }
            }
            return null;
        }

        /// <summary>
        /// As with pigmentation, the static table is keyed only by physical point; the age group
        /// does not affect the range.
        /// </summary>
        protected override SingleValueMeasurePoint CreateMeasurePoint(AgeGroup ageGroup, PhysicalMeasurePoint physicalMeasurePoint, PhysicalMeasurePoint? visualMeasurePoint = null)
        {
            MeasurementInterpretationRange requiredInterpretation = InterpretationsHelper.GetStaticTemperatureInterpretation(physicalMeasurePoint);
            return new SingleValueMeasurePoint(SkinAnalysisType, requiredInterpretation, physicalMeasurePoint, visualMeasurePoint);
        }

        /// <summary>
        /// Ignores the value if no measure point is current.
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
