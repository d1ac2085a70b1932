/*
 * Specializes the probe wrapper for GenericSimpleProbe devices. It attaches measurement and
 * calibration handlers to the MPA broadcast and leaves their bodies to derived classes. Those
 * classes get On helpers that update IsMeasuring, run an overridable hook and raise
 * MeasurementEvent or CalibrationEvent. Changes reported by the current configuration become
 * settings on the wrapped probe, and start, stop and checkcal calls are forwarded to the probe.
 */
using JALDATIX.ProbeFramework.Definitions.Enums;
using JALDATIX.ProbeFramework.Definitions.EventArgs.ProbeCalibrationEventArgs;
using JALDATIX.ProbeFramework.Definitions.EventArgs.ProbeMeasurementEventArgs;
using JALDATIX.ProbeFramework.Interfaces.EventArgs;
using JALDATIX;
using System;
using System.Runtime.CompilerServices;
using System.Text.Json;

namespace JALDATIX.ProbeFramework.Serializables.ProbeWrapper
{
    /// <summary>
    /// The two events are NonSerialized like the base events, so a deserialized wrapper starts with
    /// no subscribers.
    /// </summary>
    [Serializable]
    public abstract class SimpleProbeWrapperBase : ProbeWrapperBase
    {
        #region measurement

        protected abstract override ProbeErrorCode? GetProbeErrorCode(ProbeErrorEventArgs e);
        protected abstract void Broadcast_ProbeMeasurement(object sender, SimpleProbeMeasureValueEventArgs e);
        protected abstract void Broadcast_ContinuousMeasurementEnded(object sender, SimpleProbeMeasureValueEventArgs e);

        [field: NonSerialized]
        public event EventHandler<SimpleProbeMeasurementEventArgsBase>? MeasurementEvent;

        #endregion

        #region calibration

        protected abstract void MpaBroadcast_CalibrationMeasurement(object sender, CalibrationMeasurementEventArgs e);
        protected abstract void MpaBroadcast_CalibrationResult(object sender, CalibrationResultEventArgs e);

        [field: NonSerialized]
        public event EventHandler<SimpleProbeCalibrationEventArgsBase>? CalibrationEvent;

        #endregion

        /// <summary>
        /// Hides the base property with a cast. It is null when the wrapped probe is not a
        /// GenericSimpleProbe, which StartMeasurement and StopMeasurement check for.
        /// </summary>
        public GenericSimpleProbe? WrappedProbe => base.WrappedProbe as GenericSimpleProbe;

        public SimpleProbeWrapperBase(GenericSimpleProbe simpleProbe, ProbeType type, MPA mpa) : base(simpleProbe, type, mpa)
        {
        }

        /// <summary>
        /// The mode is stored on CurrentConfiguration rather than on the wrapper, so a
        /// configuration must be assigned before this is read or written.
        /// </summary>
        public override ProbeMeasurementMode CurrentMeasurementMode
        {
            get => CurrentConfiguration.CurrentMeasurementMode;
            set => CurrentConfiguration.CurrentMeasurementMode = value;
        }

        protected override void Initialize() => Init();

        protected override void UpdateSerializableProperties()
        {
            UpdateSerializableSimpleProbeProperties();
        }

        /// <summary>
        /// The base calls this only when MpaBroadcast is non-null. Unsubscribing first keeps each
        /// handler attached once.
        /// </summary>
        public override void SubscribeProbeEvents()
        {
            UnsubscribeProbeEvents();


            MpaBroadcast.ProbeMeasurement += Broadcast_ProbeMeasurement;
            MpaBroadcast.ContinuousMeasurementEnded += Broadcast_ContinuousMeasurementEnded;
            MpaBroadcast.CalibrationMeasurement += MpaBroadcast_CalibrationMeasurement;
            MpaBroadcast.CalibrationResult += MpaBroadcast_CalibrationResult;
        }

        public override void UnsubscribeProbeEvents()
        {
            MpaBroadcast.ProbeMeasurement -= Broadcast_ProbeMeasurement;
            MpaBroadcast.ContinuousMeasurementEnded -= Broadcast_ContinuousMeasurementEnded;
            MpaBroadcast.CalibrationMeasurement -= MpaBroadcast_CalibrationMeasurement;
            MpaBroadcast.CalibrationResult -= MpaBroadcast_CalibrationResult;
        }

        /// <summary>
        /// Only asks the probe to start. IsMeasuring changes later, when a derived handler calls
        /// OnContinuousMeasurementStarted or OnCalibrationStarted.
        /// </summary>
        public override void StartMeasurement()
        {
            if (WrappedProbe is GenericSimpleProbe wrappedProbe)
                wrappedProbe.StartMeasurement();
            else return;
        }

        public override void StopMeasurement()
        {
            if (WrappedProbe is GenericSimpleProbe wrappedProbe)
                wrappedProbe.StopMeasurement();
            else return;
        }

        /// <summary>
        /// Decides by IsMeasuring, so it depends on the broadcast handlers having updated the flag.
        /// </summary>
        public virtual void ToggleMeasurement()
        {
            if (IsMeasuring)
                StopMeasurement();
            else
                StartMeasurement();
        }

        /// <summary>
        /// For factory validation SX- checkcal file may be loaded into Sensor or MeasuringTask
        /// </summary>
        public void ActivateCheckcalMode() => WrappedProbe!.ActivateCheckcalMode();

        /// <summary>
        /// Deactivate checkcal mode to validate nominal probe calibration after using checkcal file
        /// </summary>
        public void DeactivateCheckcalMode() => WrappedProbe!.DeactivateCheckcalMode();

        #region invokes Events and raise to handler

        protected void OnMeasurement(SimpleProbeMeasurementEventArgsBase args) => MeasurementEvent?.Invoke(this, args);

        /// <summary>
        /// Sets the flag first, so IsMeasuringChanged fires and the hook runs before
        /// MeasurementEvent subscribers see the start.
        /// </summary>
        protected void OnContinuousMeasurementStarted(SimpleProbeMeasurementEventArgsBase args)
        {
            IsMeasuring = true;
            OnContinuousMeasurementStarting();
            MeasurementEvent?.Invoke(this, args);
        }

        protected void OnContinuousMeasurementEnded(SimpleProbeMeasurementEventArgsBase args)
        {
            IsMeasuring = false;
            OnContinuousMeasurementEnding();
            MeasurementEvent?.Invoke(this, args);
        }

        protected void OnCalibrationMeasurement(SimpleProbeCalibrationEventArgsBase args) => CalibrationEvent?.Invoke(this, args);

        /// <summary>
        /// Calibration reuses IsMeasuring, so a running calibration also counts as measuring for
        /// ToggleMeasurement.
        /// </summary>
        protected void OnCalibrationStarted(SimpleProbeCalibrationEventArgsBase args)
        {
            IsMeasuring = true;
            OnCalibrationStarting();
            CalibrationEvent?.Invoke(this, args);
        }

        protected void OnCalibrationResult(SimpleProbeCalibrationEventArgsBase args)
        {
            IsMeasuring = false;
            OnCalibrationEnding();
            CalibrationEvent?.Invoke(this, args);
        }


        protected virtual void OnContinuousMeasurementStarting() { }
        protected virtual void OnContinuousMeasurementEnding() { }
        protected virtual void OnCalibrationStarting() { }
        protected virtual void OnCalibrationEnding() { }

        #endregion
        #region property changes


        /// <summary>
        /// Each changed property picks its handler and other properties are skipped. For example, a
        /// change list of CurrentMeasurementMode then MeasuringInterval runs both handlers in that
        /// order.
        /// </summary>
        protected override void CurrentConfiguration_ProbeConfigurationChangedEvent(object? sender, IMeasurementConfigurationChangedEventArgs e)
        {
            base.CurrentConfiguration_ProbeConfigurationChangedEvent(sender, e);

            foreach (var prop in e.PropertiesChanged)
            {


                var action = prop switch
                {
                    MeasurementConfigurationPropertyType.CurrentMeasurementMode => (Action)HandleMeasurementModeChanged,
                    MeasurementConfigurationPropertyType.MeasuringInterval => HandleMeasuringIntervalChanged,
                    _ => null
                };

                if (action is null)
                    continue;
                else
                    action.Invoke();
            }

        }
        #region property change handlers
        private void HandleMeasurementModeChanged()
        {
            if (WrappedProbe is not GenericSimpleProbe wrappedProbe)
                return;


            // Continuous measurement on the probe is switched on only for RAPID_MEASUREMENT; any
            // other mode switches it off.
            wrappedProbe.IsContinuousMeasurement = CurrentConfiguration.CurrentMeasurementMode == ProbeMeasurementMode.RAPID_MEASUREMENT;

        }

        private void HandleMeasuringIntervalChanged()
        {
            // The interval is converted from seconds, so a value of 2 gives a two-second minimum.
            // The rapid-mode flag is copied on the same event.
            WrappedProbe.MeasurementMinInterval = TimeSpan.FromSeconds(CurrentConfiguration.MeasuringIntervalSeconds);
            WrappedProbe.IsContinuousRapidMode = CurrentConfiguration.IsContinuousRapidMode;
        }
        #endregion
        #endregion
        /// <summary>
        /// Empty hooks: Init runs through Initialize during base construction, and
        /// UpdateSerializableSimpleProbeProperties runs on every probe assignment.
        /// </summary>
        protected virtual void Init() { }
        protected virtual void UpdateSerializableSimpleProbeProperties()
        {
        }

    }
}
