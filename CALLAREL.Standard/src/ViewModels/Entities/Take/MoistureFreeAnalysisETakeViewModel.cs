/*
 * Collects moisture readings for a free analysis take from two sources: the CM825 probe, handled
 * through the base class, and an optional MDS device. The device's MoistureMeasurement event is
 * attached only between measurement activation and deactivation. Probe events become a
 * BasicAnalysisValueContainer holding the sample's Moisture value, while device values are wrapped
 * directly and handed to the base class's generic append. Each measure point carries the probe
 * moisture interpretation range for its age group and physical point.
 */
using JALDATIX.ProbeFramework.Definitions.EventArgs.ProbeMeasurementEventArgs;
using JALDATIX.ProbeFramework.Serializables.ProbeSamples;
using JALDATIX.ProbeFramework.Serializables.ProbeWrapper;
using JALDATIX.Standard;
using JALDATIX.Standard.Mvx.ViewModels;
using MvvmCross;
using CALLAREL.DataModel.Definitions.Enums;
using CALLAREL.DataModel.Entities;
using CALLAREL.DataModel.Serializables.MeasurementInterpretation;
using CALLAREL.DataModel.Serializables.MeasurePoint;
using CALLAREL.Standard.Containers;
using CALLAREL.Standard.Device;
using CALLAREL.Standard.Helpers;
using CALLAREL.Standard.Services;

namespace CALLAREL.Standard.ViewModels.Entities.Take
{
    public class MoistureFreeAnalysisETakeViewModel : ProbeSingleSkinAnalysisETakeViewModelBase<CM825Wrapper, BasicAnalysisValueContainer>
    {
        /// <summary>
        /// Null when no device is given; both subscription methods check it before touching the
        /// event.
        /// </summary>
        private readonly MDSDevice _mdsDevice;

        public override SkinAnalysisType SkinAnalysisType => SkinAnalysisType.Moisture;

        /// <summary>
        /// True once any measure point holds a value; no point needs a minimum number of readings.
        /// </summary>
        public override bool AnalysisComplete => AnyMeasurePointPopulated;

        public MoistureFreeAnalysisETakeViewModel(MoistureAnalysisETake eTake, AgeGroup ageGroup, CM825Wrapper wrapper = null, MDSDevice mdsDevice = null, MeasurementTcpClient mds3k = null)
            : base(eTake, ageGroup, wrapper, mds3k)
        {
            _mdsDevice = mdsDevice;
        }

        /// <summary>
        /// Attaches after the base activation has run. Calling this twice without a deactivation in
        /// between attaches the handler twice, so each device reading would then be appended twice.
        /// </summary>
        protected override void HandleMeasurementActivated()
        {
            base.HandleMeasurementActivated();
            if (_mdsDevice is not null)
            {
                _mdsDevice.MoistureMeasurement += HandleMoistureMeasurement;
            }
        }

        protected override void HandleMeasurementDeactivated()
        {
            base.HandleMeasurementDeactivated();
            if (_mdsDevice is not null)
            {
                _mdsDevice.MoistureMeasurement -= HandleMoistureMeasurement;
            }
        }

        /// <summary>
        /// The device value is stored unchanged, with no sample object or type check, unlike the
        /// probe path.
        /// </summary>
        private void HandleMoistureMeasurement(object? sender, MDSMeasurementEventArgs e)
        {
            AppendAnalysisValueToCurrentMeasurePointGeneric(new BasicAnalysisValueContainer(e.Value));
        }

        /// <summary>
        /// Yields null for args of any other probe type or with no sample, so only CM825 samples
        /// produce a moisture value.
        /// </summary>
        protected override BasicAnalysisValueContainer? ProvideMeasureValueFromProbeMeasurementEventArgs(SimpleProbeMeasurementEventArgsBase eventArgs)
        {
            if (eventArgs is CM825MeasurementEventArgs cM825MeasurementEventArgs)
            {
                CM825Sample? measuredSample = cM825MeasurementEventArgs.MeasuredSample;
                if (measuredSample is not null)
                {
                    return new BasicAnalysisValueContainer(measuredSample.Moisture);
                }
            }
            return null;
        }

        protected override SingleValueMeasurePoint CreateMeasurePoint(AgeGroup ageGroup, PhysicalMeasurePoint physicalMeasurePoint, PhysicalMeasurePoint? visualMeasurePoint = null)
        {
            MeasurementInterpretationRange requiredInterpretation = InterpretationsHelper.GetInterpretation(InterpretationCategory.Probe, SkinTypeInterpretation.Moisture, ageGroup, physicalMeasurePoint);
            return new SingleValueMeasurePoint(SkinAnalysisType, requiredInterpretation, physicalMeasurePoint, visualMeasurePoint);
        }

        /// <summary>
        /// A value arriving while no measure point is current is dropped without error.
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
