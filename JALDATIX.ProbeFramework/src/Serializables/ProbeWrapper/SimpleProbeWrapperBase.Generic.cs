/*
 * Turns the parent system's broadcast measurement and calibration events into typed event
 * arguments for one wrapped simple probe. Each broadcast handler first drops events whose probe
 * serial number differs from this wrapper's SerialNumber, then builds arguments through the
 * abstract Assemble methods or the event-args factory. The event type is chosen from the wrapper's
 * state: measurement mode and IsMeasuring decide between start and ordinary measurement, and
 * IsMeasuring decides between calibration start and calibration measurement. Every On method
 * passes the arguments to the base wrapper first and only then raises this class's typed
 * MeasurementEvent or CalibrationEvent.
 */
namespace JALDATIX.ProbeFramework.Serializables.ProbeWrapper
{
    using System;

    using JALDATIX.ProbeFramework.Definitions.Enums;
    using JALDATIX.ProbeFramework.Definitions.EventArgs.ProbeCalibrationEventArgs;
    using JALDATIX.ProbeFramework.Definitions.EventArgs.ProbeMeasurementEventArgs;
    using JALDATIX.ProbeFramework.Serializables.ProbeConfigurations;
    using JALDATIX.ProbeFramework.Serializables.ProbeSamples;

    using CutometerAnalysis;

    using JALDATIX;

    /// <summary>
    /// Base class for wrapping simple sensor/probes.
    /// </summary>
    /// <typeparam name="TProbe">General probe class.</typeparam>
    /// <typeparam name="TProbeConfiguration">General probe configuration class.</typeparam>
    /// <typeparam name="TProbeSample">General probe sample class.</typeparam>
    /// <typeparam name="TProbeMeasurementEventArgs">General probe measurement event arguments class.</typeparam>
    /// <typeparam name="TProbeCalibrationEventArgs">General probe calibration event arguments class.</typeparam>
    [Serializable]
    public abstract class SimpleProbeWrapperBase<TProbe, TProbeConfiguration, TProbeSample, TProbeMeasurementEventArgs, TProbeCalibrationEventArgs> :
            SimpleProbeWrapperBase
            where TProbe : GenericSimpleProbe
            where TProbeConfiguration : ProbeConfigurationBase
            where TProbeSample : ProbeSampleBase
            where TProbeMeasurementEventArgs : SimpleProbeMeasurementEventArgsBase<TProbeSample>
            where TProbeCalibrationEventArgs : SimpleProbeCalibrationEventArgsBase
    {
        /// <summary> The wrapped probe as its own type. </summary>
        public new TProbe WrappedProbe => base.WrappedProbe as TProbe;

        #region Properties

        /// <inheritdoc cref="ProbeWrapperBase.CurrentConfiguration" />
        public new TProbeConfiguration CurrentConfiguration
        {
            // The as cast returns null, rather than throwing, when the stored configuration is of
            // another type.
            get => base.CurrentConfiguration as TProbeConfiguration;
            set => base.CurrentConfiguration = value;
        }

        #endregion Properties

        #region Events

        /// <inheritdoc cref="ISimpleProbe.MeasurementEvent" />
        [field: NonSerialized]
        public event EventHandler<TProbeMeasurementEventArgs> MeasurementEvent;

        /// <inheritdoc cref="ISimpleProbe.CalibrationEvent" />
        [field: NonSerialized]
        public event EventHandler<TProbeCalibrationEventArgs> CalibrationEvent;

        #endregion Events

        #region Constructors

        /// <summary>
        /// The probe, type and parent system are handed to the base wrapper unchanged.
        /// </summary>
        public SimpleProbeWrapperBase(TProbe simpleProbe, ProbeType type, MPA mpa) : base(simpleProbe, type, mpa) { }

        #endregion Constructors

        #region Protected Methods

        protected override void Broadcast_ProbeMeasurement(object sender, SimpleProbeMeasureValueEventArgs e)
        {
            // string.Compare returns 0 only for equal serials (two nulls also count as equal), so
            // any other probe's values are ignored here.
            if (string.Compare(e.Probe.SerialNumber, SerialNumber) != 0)
            {
                return;
            }

            // A value that arrives in continuous mode while IsMeasuring is false is reported as
            // the start of the continuous measurement; in any other mode, or once measuring, it is
            // an ordinary Measurement.
            if (CurrentMeasurementMode == ProbeMeasurementMode.Continuous && IsMeasuring == false)
            {
                // The factory result is cast with as, so arguments of another type become null and
                // are skipped below; State is passed as null when the event carries no
                // MeasureValue.
                var probeMeasurementEventArgs = ProbeEventArgsFactory.CreateSimpleEventArgs<TProbeMeasurementEventArgs, TProbeSample>(
                    SimpleProbeMeasurementEventType.ContinuousMeasurementStarted,
                    AssembleProbeSample(e),
                    e?.MeasureValue?.State) as TProbeMeasurementEventArgs;

                if (probeMeasurementEventArgs != null)
                {
                    OnContinuousMeasurementStarted(probeMeasurementEventArgs);
                }
            }
            else
            {
                // This is the same construction as the start branch, with the Measurement event
                // type and a freshly assembled sample.
                var probeMeasurementEventArgs = ProbeEventArgsFactory.CreateSimpleEventArgs<TProbeMeasurementEventArgs, TProbeSample>(
                    SimpleProbeMeasurementEventType.Measurement,
                    AssembleProbeSample(e),
                    e?.MeasureValue?.State) as TProbeMeasurementEventArgs;

                if (probeMeasurementEventArgs != null)
                {
                    OnMeasurement(probeMeasurementEventArgs);
                }
            }
        }

        protected override void Broadcast_ContinuousMeasurementEnded(object sender, SimpleProbeMeasureValueEventArgs e)
        {
            if (string.Compare(e.Probe.SerialNumber, SerialNumber) != 0)
            {
                return;
            }

            // An end broadcast that arrives outside continuous mode has nothing to close and is
            // dropped.
            if (CurrentMeasurementMode != ProbeMeasurementMode.Continuous)
            {
                return;
            }

            // The end event carries no sample, only the state reported with it.
            var probeMeasurementEventArgs = ProbeEventArgsFactory.CreateSimpleEventArgs<TProbeMeasurementEventArgs, TProbeSample>(
                SimpleProbeMeasurementEventType.ContinuousMeasurementEnded,
                null,
                e?.MeasureValue?.State) as TProbeMeasurementEventArgs;

            if (probeMeasurementEventArgs != null)
            {
                OnContinuousMeasurementEnded(probeMeasurementEventArgs);
            }
        }

        protected override void MpaBroadcast_CalibrationMeasurement(object sender, CalibrationMeasurementEventArgs e)
        {
            if (string.Compare(e.Probe.SerialNumber, SerialNumber) != 0)
            {
                return;
            }

            // The first calibration value that arrives while IsMeasuring is false is reported as
            // CalibrationStarted; later ones become CalibrationMeasurement.
            if (!IsMeasuring)
            {
                var calibrationMeasurementArgs = AssembleCalibrationMeasurementArgs(e);

                if (calibrationMeasurementArgs != null)
                {
                    var args = calibrationMeasurementArgs;
                    // The type is written onto the assembled arguments, so it overrides any type
                    // the derived class set in AssembleCalibrationMeasurementArgs.
                    args.CalibrationEventType = SimpleProbeCalibrationEventType.CalibrationStarted;
                    OnCalibrationStarted(args);
                }
            }
            else
            {
                var calibrationMeasurementArgs = AssembleCalibrationMeasurementArgs(e);

                if (calibrationMeasurementArgs != null)
                {
                    var args = calibrationMeasurementArgs;
                    args.CalibrationEventType = SimpleProbeCalibrationEventType.CalibrationMeasurement;
                    OnCalibrationMeasurement(args);
                }
            }
        }

        protected override void MpaBroadcast_CalibrationResult(object sender, CalibrationResultEventArgs e)
        {
            if (string.Compare(e.Probe.SerialNumber, SerialNumber) != 0)
            {
                return;
            }

            // A result is always reported as CalibrationEnded, whatever IsMeasuring holds.
            var calibrationResultArgs = AssembleCalibrationResultArgs(e);

            if (calibrationResultArgs != null)
            {
                var args = calibrationResultArgs;
                args.CalibrationEventType = SimpleProbeCalibrationEventType.CalibrationEnded;
                OnCalibrationResult(args);
            }
        }

        /// <summary>
        /// The base wrapper handles the arguments before subscribers of the typed event see them.
        /// </summary>
        protected virtual void OnMeasurement(TProbeMeasurementEventArgs args)
        {
            base.OnMeasurement(args);
            MeasurementEvent?.Invoke(this, args);
        }

        /// <summary>
        /// Start and end use the same typed MeasurementEvent as ordinary values, so subscribers
        /// tell them apart by the event type in the arguments.
        /// </summary>
        protected virtual void OnContinuousMeasurementStarted(TProbeMeasurementEventArgs args)
        {
            base.OnContinuousMeasurementStarted(args);
            MeasurementEvent?.Invoke(this, args);
        }

        protected virtual void OnContinuousMeasurementEnded(TProbeMeasurementEventArgs args)
        {
            base.OnContinuousMeasurementEnded(args);
            MeasurementEvent?.Invoke(this, args);
        }

        /// <summary>
        /// All three calibration kinds share CalibrationEvent and differ only by
        /// CalibrationEventType.
        /// </summary>
        protected virtual void OnCalibrationMeasurement(TProbeCalibrationEventArgs args)
        {
            base.OnCalibrationMeasurement(args);
            CalibrationEvent?.Invoke(this, args);
        }

        protected virtual void OnCalibrationStarted(TProbeCalibrationEventArgs args)
        {
            base.OnCalibrationStarted(args);
            CalibrationEvent?.Invoke(this, args);
        }

        protected virtual void OnCalibrationResult(TProbeCalibrationEventArgs args)
        {
            base.OnCalibrationResult(args);
            CalibrationEvent?.Invoke(this, args);
        }

        #endregion Protected Methods

        #region Abstract Methods

        /// <summary>
        /// The returned sample goes into start and measurement events; the broadcast is matched to
        /// this probe before this is called.
        /// </summary>
        protected abstract TProbeSample AssembleProbeSample(SimpleProbeMeasureValueEventArgs e);

        /// <summary>
        /// Returning null skips the calibration event entirely, because callers raise nothing for
        /// null arguments.
        /// </summary>
        protected abstract TProbeCalibrationEventArgs AssembleCalibrationMeasurementArgs(CalibrationMeasurementEventArgs e);

        protected abstract TProbeCalibrationEventArgs AssembleCalibrationResultArgs(CalibrationResultEventArgs e);

        #endregion Abstract Methods
    }
}
