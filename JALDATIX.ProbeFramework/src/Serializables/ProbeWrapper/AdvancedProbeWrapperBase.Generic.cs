using JALDATIX.ProbeFramework.Definitions.Enums;
using JALDATIX.ProbeFramework.Definitions.EventArgs.ProbeMeasurementEventArgs;
using JALDATIX.ProbeFramework.Interfaces.EventArgs;
using JALDATIX.ProbeFramework.Serializables.ProbeConfigurations;
using JALDATIX.ProbeFramework.Serializables.ProbeSamples;
using JALDATIX;
using System;

namespace JALDATIX.ProbeFramework.Serializables.ProbeWrapper
{
    /// <summary>
    /// Typed layer over the non-generic base. It exposes the configuration as TProbeConfiguration
    /// and raises a typed measurement event.
    /// </summary>
    [Serializable]
    public abstract class AdvancedProbeWrapperBase<TProbe,TProbeConfiguration,TProbeSample, TProbeMeasurementEventArgs> : AdvancedProbeWrapperBase
        where TProbe : Probe
        where TProbeConfiguration : ProbeConfigurationBase
        where TProbeSample : ProbeSampleBase
        where  TProbeMeasurementEventArgs : AdvancedProbeMeasurementEventArgsBase<TProbeSample>
    {
        /// <summary> The wrapped probe as its own type. </summary>
        public new TProbe WrappedProbe => base.WrappedProbe as TProbe;

        /// <summary>
        /// The handler field is not serialized, so subscribers are not carried into a serialized
        /// wrapper.
        /// </summary>
        [field:NonSerialized]
        public event EventHandler<TProbeMeasurementEventArgs> MeasurementEvent;

        public TProbeConfiguration CurrentConfiguration
        {
            // Returns null when the stored configuration is not a TProbeConfiguration.
            get => base.CurrentConfiguration as TProbeConfiguration;
            set => base.CurrentConfiguration = value;
        }


        /// <summary>
        /// Constructor of Probe Wrapper Base.
        /// </summary>
        /// <param name="probe"> Low level probe to wrap.</param>
        /// <param name="type"> Type of probe handled.</param>
        /// <param name="mpa"> Corresponds to the parent MPA system.</param>
        public AdvancedProbeWrapperBase( TProbe probe, ProbeType type, MPA mpa ) : base( probe, type, mpa ) { }

        /// <summary>
        /// The untyped base notification runs first, then the typed subscribers.
        /// </summary>
        protected virtual void OnMeasurement( TProbeMeasurementEventArgs args )
        {
            base.OnMeasurement(args);
            MeasurementEvent?.Invoke( this, args );
        }
    }

    /// <summary>
    /// Same as the class above, with an added typed calibration event.
    /// </summary>
    [Serializable]
    public abstract class AdvancedProbeWrapperBase<TProbe, TProbeConfiguration, TProbeSample, TProbeMeasurementEventArgs, TProbeCalibrationEventArgs> : AdvancedProbeWrapperBase
        where TProbe : Probe
        where TProbeConfiguration : ProbeConfigurationBase
        where TProbeSample : ProbeSampleBase
        where TProbeMeasurementEventArgs : AdvancedProbeMeasurementEventArgsBase<TProbeSample>
        where TProbeCalibrationEventArgs : AdvancedProbeMeasurementEventArgsBase
    {
        /// <summary> The wrapped probe as its own type. </summary>
        public new TProbe WrappedProbe => base.WrappedProbe as TProbe;

        [field: NonSerialized]
        public event EventHandler<TProbeMeasurementEventArgs> MeasurementEvent;
        /// <summary>
        /// Kept out of serialization like the measurement event.
        /// </summary>
        [field: NonSerialized]
        public event EventHandler<TProbeCalibrationEventArgs> CalibrationEvent;

        public TProbeConfiguration CurrentConfiguration
        {
            get => base.CurrentConfiguration as TProbeConfiguration;
            set => base.CurrentConfiguration = value;
        }


        /// <summary>
        /// Constructor of Probe Wrapper Base.
        /// </summary>
        /// <param name="probe"> Low level probe to wrap.</param>
        /// <param name="type"> Type of probe handled.</param>
        /// <param name="mpa"> Corresponds to the parent MPA system.</param>
        public AdvancedProbeWrapperBase( TProbe probe, ProbeType type, MPA mpa ) : base( probe, type, mpa ) { }

        protected virtual void OnMeasurement( TProbeMeasurementEventArgs args )
        {
            base.OnMeasurement( args );
            MeasurementEvent?.Invoke( this, args );
        }

        protected virtual void OnCalibration( TProbeCalibrationEventArgs args )
        {
            CalibrationEvent?.Invoke( this, args );
        }
    }
}
