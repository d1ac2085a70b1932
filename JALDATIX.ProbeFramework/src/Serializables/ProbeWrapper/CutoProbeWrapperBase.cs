using JALDATIX.ProbeFramework.Definitions.Enums;
using JALDATIX.ProbeFramework.Definitions.EventArgs.ProbeMeasurementEventArgs;
using JALDATIX.ProbeFramework.Interfaces.EventArgs;
using JALDATIX.ProbeFramework.Serializables.ProbeConfigurations;
using JALDATIX.ProbeFramework.Serializables.ProbeSamples;
using JALDATIX.ProbeFramework.Serializables.ProbeWrapper;
using JALDATIX;
using System;

namespace JALDATIX.ProbeFramework.Serializables.ProbeWrapper
{
    /// <summary>
    /// Abstract Class for probe wrappers. Will expose the different methods and attributes needed for a correct working of the probes.
    /// </summary>
    [Serializable]
    public abstract class CutoProbeWrapperBase
        : AdvancedProbeWrapperBase<Probe, CutoBaseConfiguration, CutoBaseSample, CutoBaseMeasurementEventArgs>
    {
        /// <summary>
        /// Constructor of Probe Wrapper Base.
        /// </summary>
        /// <param name="cutometer"> Low level probe to wrap.</param>
        /// <param name="type"> Type of probe handled.</param>
        /// <param name="mpa"> Corresponds to the parent MPA system.</param>
        public CutoProbeWrapperBase( Probe cutometer, ProbeType type, MPA mpa )
            : base( cutometer, type, mpa )
        {
            // DefineDefaultConfiguration is virtual and runs before derived constructor bodies, so
            // overrides must not rely on their own fields. A null result falls back to
            // CutoBaseConfiguration.
            var defaultConfig = DefineDefaultConfiguration();
            if ( defaultConfig is not null ) CurrentConfiguration = defaultConfig;
            else CurrentConfiguration = new CutoBaseConfiguration();
        }

        protected virtual CutoBaseConfiguration DefineDefaultConfiguration() => null;
    }

    /// <summary>
    /// Adds only the typed probe parameter; configuration and events stay untyped.
    /// </summary>
    [Serializable]
    public abstract class CutoProbeWrapperBase< TCutoProbe >
        : CutoProbeWrapperBase
        where TCutoProbe : Probe
    {
        /// <summary> The wrapped probe as its own type. </summary>
        public new TCutoProbe WrappedProbe => base.WrappedProbe as TCutoProbe;

        protected CutoProbeWrapperBase( TCutoProbe cutometer, ProbeType type, MPA mpa )
            : base( cutometer, type, mpa )
        {
        }
    }

    /// <summary>
    /// Typed layer for Cuto wrappers. Derived classes should override DefineDefaultConfiguration
    /// with a TCutoConfiguration. Otherwise the stored CutoBaseConfiguration makes the typed
    /// CurrentConfiguration null.
    /// </summary>
    [Serializable]
    public abstract class CutoProbeWrapperBase< TCutoProbe, TCutoConfiguration, TCutoSample, TCutoMeasurementEventArgs >
        : CutoProbeWrapperBase
        where TCutoProbe : Probe
        where TCutoConfiguration : CutoBaseConfiguration
        where TCutoSample : CutoBaseSample
        where TCutoMeasurementEventArgs : CutoBaseMeasurementEventArgs<TCutoSample>, new()
    {
        /// <summary> The wrapped probe as its own type. </summary>
        public new TCutoProbe WrappedProbe => base.WrappedProbe as TCutoProbe;

        /// <summary>
        /// Not serialized, so subscribers are not stored with the wrapper.
        /// </summary>
        [field:NonSerialized]
        public event EventHandler<TCutoMeasurementEventArgs> MeasurementEvent;

        /// <summary>
        /// Hides the base property. The cast gives null when the stored configuration is not a
        /// TCutoConfiguration.
        /// </summary>
        public new TCutoConfiguration CurrentConfiguration
        {
            get => base.CurrentConfiguration as TCutoConfiguration;
            set => base.CurrentConfiguration = value;
        }

        protected CutoProbeWrapperBase( TCutoProbe cutometer, ProbeType type, MPA mpa )
            : base( cutometer, type, mpa )
        {
        }

        protected override void OnMeasurement( AdvancedProbeMeasurementEventArgsBase args )
        {
            base.OnMeasurement( args );
        }

        /// <summary>
        /// After the base notification, builds a fresh TCutoMeasurementEventArgs through the new()
        /// constraint, fills it from args with Inject, and raises it.
        /// </summary>
        protected override void OnMeasurement( CutoBaseMeasurementEventArgs args )
        {
            base.OnMeasurement( args );

            TCutoMeasurementEventArgs cutoArgs = new();
            cutoArgs.Inject( args );
            MeasurementEvent?.Invoke( this, cutoArgs );
        }
    }
}
