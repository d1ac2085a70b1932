/*
 * Collects pigmentation readings for a free analysis take from the MX18 probe, handled through the
 * base class, and from an optional MDS device. The device's PigmentationMeasurement event is
 * attached while measurement is active and detached on deactivation. Probe samples contribute
 * their Melanin value; device events contribute their raw value through the base class's generic
 * append. Measure points use a fixed pigmentation range chosen by physical point alone, so the age
 * group passed in does not change it.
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
    public class PigmentationFreeAnalysisETakeViewModel : ProbeSingleSkinAnalysisETakeViewModelBase<MX18Wrapper, BasicAnalysisValueContainer>
    {
        /// <summary>
        /// Null when no device is supplied; every subscribe and unsubscribe checks it first.
        /// </summary>
        private readonly MDSDevice _mdsDevice;

        public override SkinAnalysisType SkinAnalysisType => SkinAnalysisType.Pigmentation;

        /// <summary>
        /// True once any measure point holds a value.
        /// </summary>
        public override bool AnalysisComplete => AnyMeasurePointPopulated;

        public PigmentationFreeAnalysisETakeViewModel(PigmentationAnalysisETake eTake, AgeGroup ageGroup, MX18Wrapper wrapper = null, MDSDevice mdsDevice = null, MeasurementTcpClient mds3k = null)
            : base(eTake, ageGroup, wrapper, mds3k)
        {
            _mdsDevice = mdsDevice;
        }

        /// <summary>
        /// Runs the base activation before attaching; the handler must be detached in
        /// HandleMeasurementDeactivated, or a later activation attaches it a second time.
        /// </summary>
        protected override void HandleMeasurementActivated()
        {
            base.HandleMeasurementActivated();
            if (_mdsDevice is not null)
            {
                _mdsDevice.PigmentationMeasurement += HandlePigmentationMeasurement;
            }
        }

        protected override void HandleMeasurementDeactivated()
        {
            base.HandleMeasurementDeactivated();
            if (_mdsDevice is not null)
            {
                _mdsDevice.PigmentationMeasurement -= HandlePigmentationMeasurement;
            }
        }

        /// <summary>
        /// The device's value is used unchanged as the pigmentation reading.
        /// </summary>
        private void HandlePigmentationMeasurement(object? sender, MDSMeasurementEventArgs e)
        {
            AppendAnalysisValueToCurrentMeasurePointGeneric(new BasicAnalysisValueContainer(e.Value));
        }

        /// <summary>
        /// Only MX18 args with a sample yield a value; any other args, or a missing sample, give
        /// null.
        /// </summary>
        protected override BasicAnalysisValueContainer? ProvideMeasureValueFromProbeMeasurementEventArgs(SimpleProbeMeasurementEventArgsBase eventArgs)
        {
            if (eventArgs is MX18MeasurementEventArgs mX18MeasurementEventArgs)
            {
                MX18Sample? measuredSample = mX18MeasurementEventArgs.MeasuredSample;
                if (measuredSample is not null)
                {
                    return new BasicAnalysisValueContainer(measuredSample.Melanin);
                }
            }
            return null;
        }

        /// <summary>
        /// Unlike the moisture and pH variants, the range comes from the static pigmentation table
        /// keyed only by the physical point.
        /// </summary>
        protected override SingleValueMeasurePoint CreateMeasurePoint(AgeGroup ageGroup, PhysicalMeasurePoint physicalMeasurePoint, PhysicalMeasurePoint? visualMeasurePoint = null)
        {
            MeasurementInterpretationRange requiredInterpretation = InterpretationsHelper.GetStaticPigmentationInterpretation(physicalMeasurePoint);
            return new SingleValueMeasurePoint(SkinAnalysisType, requiredInterpretation, physicalMeasurePoint, visualMeasurePoint);
        }

        /// <summary>
        /// Ignores the value when no measure point is current.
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
