/*
 * Runs a free-form elasticity analysis from either a suction probe or an MDS device. Probe events
 * drive one measurement at a time: a start event resets the live containers and the countdown,
 * tick events add penetration-depth samples, and an end event checks the result and stores it,
 * then moves on to the next point. On activation, an MDS device is subscribed instead, and each
 * device reading is stored as a defining value. The offset captured at start is shared with the
 * value formula used when storing.
 */
using JALDATIX.Device.Camera;
using JALDATIX.ProbeFramework.Definitions.EventArgs.ProbeMeasurementEventArgs;
using ProbeMeasurementEventArgs = JALDATIX.ProbeFramework.Definitions.EventArgs.ProbeMeasurementEventArgs;
using JALDATIX.ProbeFramework.Definitions.Enums;
using JALDATIX.ProbeFramework.Serializables.ProbeSamples;
using JALDATIX.ProbeFramework.Serializables.ProbeWrapper;
using JALDATIX.Standard.Services;
using CALLAREL.DataModel.Definitions.Enums;
using CALLAREL.DataModel.Entities;
using CALLAREL.DataModel.Serializables.MeasurePoint;
using CALLAREL.Localization;
using CALLAREL.Standard.Containers;
using CALLAREL.Standard.Device;
using CALLAREL.Standard.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using static MvvmCross.Mvx;
using JALDATIX.Standard.Mvx;
using JALDATIX.Standard.Helpers;
using CALLAREL.Standard.Helpers;

namespace CALLAREL.Standard.ViewModels.Entities.Take
{
    public class ElasticityFreeAnalysisETakeViewModel : ProbeContinuousSkinAnalysisETakeViewModelBase<CutoProbeWrapperBase, BasicAnalysisValueContainer>
    {
        /// <summary>
        /// Offset reported by the probe at measurement start. It is subtracted from the peak in the
        /// elasticity formula and keeps its last value when a start event carries none.
        /// </summary>
        protected double _offset;
        private MDSDevice? _device;
        #region ViewModelBase

        public override SkinAnalysisType SkinAnalysisType => SkinAnalysisType.Elasticity;

        public override bool AnalysisComplete => AnyMeasurePointPopulated;

        /// <summary>
        /// True for a CT mini probe, or whenever an MDS3k client was supplied, whatever the wrapper
        /// is.
        /// </summary>
        public bool IsCtMini => ProbeWrapper is CTMiniWrapper || MDS3k is not null;


        public ElasticityFreeAnalysisETakeViewModel(
            ElasticityAnalysisETake eTake,
            AgeGroup ageGroup,
            CutoProbeWrapperBase wrapper = null,
            MDSDevice? mdsDevice = null,            
            MeasurementTcpClient? mds3k = null)
            : base(eTake, ageGroup, wrapper,mds3k)
        {
            // The device is only used to attach and detach its elasticity event in the activation
            // handlers.
            _device = mdsDevice;            
            SetCountdown(TimeSpan.FromSeconds(6));

            if (ProbeWrapper is CTMiniWrapper miniWrapper) ConfigureMiniProbe(miniWrapper);

        }

        /// <summary>
        /// Sets the mini probe to start on its reed switch and run one cycle of 3 s on and 3 s off
        /// at a target of 400 mbar; 3 + 3 = 6 s matches the countdown set in the constructor.
        /// </summary>
        private void ConfigureMiniProbe(CTMiniWrapper miniWrapper)
        {
            var probeConfiguration = miniWrapper.CurrentConfiguration;

            var configuration = probeConfiguration.CurrentModeConfiguration;

            probeConfiguration.TriggerWithReedswitch = true;
            probeConfiguration.AutostartMeasurement = true;
            configuration.OnTimeSeconds = 3;
            configuration.OffTimeSeconds = 3;
            configuration.NumberOfCycles = 1;
            configuration.TargetPressureMbar = 400;
        }

        /// <summary>
        /// Activation explicitly starts an MPA580 probe and attaches the device handler;
        /// deactivation mirrors both steps, so each activation adds exactly one subscription and
        /// each deactivation removes it.
        /// </summary>
        protected override void HandleMeasurementActivated()
        {
            base.HandleMeasurementActivated();

            if (ProbeWrapper is MPA580Wrapper wrapper)
            {
                wrapper.StartMeasurement();
            }

            if (_device is not null)
            {
                _device.ElasticityMeasurement += DeviceElasticityMeasurement;
            }
        }

        protected override void HandleMeasurementDeactivated()
        {
            base.HandleMeasurementDeactivated();

            if (ProbeWrapper is MPA580Wrapper wrapper)
            {
                wrapper.StopMeasurement();
            }

            if (_device is not null)
            {
                _device.ElasticityMeasurement -= DeviceElasticityMeasurement;
            }
        }

        protected override void HandleAdvancedProbeWrapperMeasurementEvent(ProbeMeasurementEventArgs.AdvancedProbeMeasurementEventArgsBase eventArgs)
        {
            if (eventArgs is CutoBaseMeasurementEventArgs cutoEventArgs)
            {
                switch (cutoEventArgs.MeasurementEventType)
                {
                    // A new measurement sets IsMeasuring, restarts the countdown and replaces the
                    // live containers, so samples from an earlier run are not mixed in.
                    case AdvancedProbeMeasurementEventType.MeasurementStarted:

                        IsMeasuring = true;

                        StartCountdown();

                        LiveValueContainers = new();

                        BasicAnalysisValueContainer startValue = ProvideMeasureValueFromEventArgs(cutoEventArgs);
                        if (startValue is not null)
                            AddLiveMeasurementValue(startValue);

                        if (cutoEventArgs.Offset is not null)
                            _offset = cutoEventArgs.Offset.Value;

                        break;

                    // A tick that arrives while no measurement is running stops an MPA580 probe
                    // and is ignored. Otherwise the countdown advances and the sample is added.
                    case AdvancedProbeMeasurementEventType.MeasurementTick:

                        if (!IsMeasuring
                            && ProbeWrapper is MPA580Wrapper wrapper)
                        {
                            wrapper.StopMeasurement();
                            return;
                        }

                        TickCountdown();

                        BasicAnalysisValueContainer updateValue = ProvideMeasureValueFromEventArgs(cutoEventArgs);
                        if (updateValue is not null)
                            AddLiveMeasurementValue(updateValue);

                        break;

                    // Only an end event for a running measurement is processed; a repeated end
                    // event does nothing.
                    case AdvancedProbeMeasurementEventType.MeasurementEnded:

                        if (IsMeasuring)
                        {
                            IsMeasuring = false;
                            EndCountdown();
                            LiveMeasurementValues.Clear();
                            RaisePropertyChanged(() => LiveMeasurementValues);

                            // Once a point holds 10 measurements, a warning is shown and nothing
                            // more is stored for it.
                            if (CurrentMeasurePoint.NumberOfMeasurements >= 10)
                            {
                                var notificationText = string.Format(StatusMessages.FormatText_ReachedMaxNumber, 10, UIText.Label_Measurements);
                                IoCProvider.Resolve<INotificationService>().ShowNotification(NotificationSeverity.Warning, notificationText);
                                return;
                            }

                            // Example: a peak of 2.0, a last value of 0.8 and an offset of 0.2
                            // give 100 × 1.2 / 1.8 ≈ 66.7.
                            double Ri = LiveMeasurementValues.Last();
                            double R0 = LiveMeasurementValues.Max();
                            double Wert = 100 * (R0 - Ri) / (R0 - _offset);

                            // A result is rejected with an error notice unless it is a number
                            // strictly between 0 and 100 and at least 500 samples were taken.
                            if (double.IsNaN(Wert) || Wert >= 100 || Wert <= 0 || LiveMeasurementValues.Count < 500)
                            {
                                var notificationText = StatusMessages.Text_ProbeErrorHandling + Environment.NewLine + StatusMessages.Text_PleaseTryAgain;

                                IoCProvider.Resolve<INotificationService>().ShowNotification(NotificationSeverity.Error, notificationText);
                                return;
                            }

                            // The accepted containers are stored first, and only then does the
                            // view model advance to the next measure point.
                            SetAnalysisValuesForCurrentContinuousMeasurePoint(LiveValueContainers);
                            SelectNextMeasurePoint();
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// A device reading skips the live values: it becomes the point's defining value directly,
        /// and the view model then advances.
        /// </summary>
        private void DeviceElasticityMeasurement(object? o, MDSMeasurementEventArgs e)
        {
            SetDefiningValueForCurrentContinuousMeasurePoint(e.Value);
            SelectNextMeasurePoint();
        }

        protected override ContinuousValueMeasurePoint CreateMeasurePoint(AgeGroup ageGroup, PhysicalMeasurePoint physicalMeasurePoint, PhysicalMeasurePoint? visualMeasurePoint = null)
        {
            var range = InterpretationsHelper.GetInterpretation(InterpretationCategory.Probe, SkinTypeInterpretation.Elasticity, ageGroup, physicalMeasurePoint);

            return new ContinuousValueMeasurePoint(SkinAnalysisType, range, physicalMeasurePoint, null, visualMeasurePoint);;
        }

        /// <summary>
        /// Recomputes the same formula from the containers: the last value against the peak, less
        /// _offset. It stores both the raw list and the result. An empty list or a missing current
        /// point leaves everything unchanged.
        /// </summary>
        public override void SetAnalysisValuesForCurrentContinuousMeasurePoint(List<BasicAnalysisValueContainer> newAnalysisValues)
        {
            if (CurrentMeasurePoint is not null)
            {
                if (newAnalysisValues.Count > 0)
                {
                    double Ri = newAnalysisValues.Last().Value;
                    double R0 = newAnalysisValues.Max(c => c.Value);
                    double value = 100 * (R0 - Ri) / (R0 - _offset);

                    CurrentMeasurePoint.AppendValuesAndDefiningValue(newAnalysisValues.Select(c=>c.Value).ToList(), value);
                }
            }
        }

        public override void SetDefiningValueForCurrentContinuousMeasurePoint(double value)
        {
            CurrentMeasurePoint?.AppendDefiningValue(value);
        }

        /// <summary>
        /// Yields the penetration depth in millimetres, or null when the event carries no
        /// CutoBaseSample.
        /// </summary>
        private BasicAnalysisValueContainer ProvideMeasureValueFromEventArgs(CutoBaseMeasurementEventArgs eventArgs)
        {
            if (eventArgs.MeasuredSample is CutoBaseSample sample)
            {
                return new BasicAnalysisValueContainer(sample.PenetrationDepthMillimeters);
            }

            return null;
        }

        #endregion
    }
}
