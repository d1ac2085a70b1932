/*
 * Narrows the single-probe measurement to concrete wrapper, sample, take and configuration
 * classes. It creates each take by instantiating TProbeTake through its parameterless constructor
 * and passing it the measurement's current configuration. The typed Takes, TakesForAverage and
 * MeasurementConfiguration views cast the base values on every access, so each read of Takes
 * allocates a new list.
 */
using JALDATIX.ProbeFramework.Definitions.EventArgs.ProbeMeasurementEventArgs;
using JALDATIX.ProbeFramework.Definitions.Enums;
using JALDATIX.ProbeFramework.Serializables.ProbeConfigurations;
using JALDATIX.ProbeFramework.Serializables.ProbeSamples;
using JALDATIX.ProbeFramework.Serializables.ProbeTakes;
using JALDATIX.ProbeFramework.Serializables.ProbeWrapper;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;

namespace JALDATIX.ProbeFramework.Serializables.ProbeMeasurements
{
    [Serializable]
    public abstract class SingleProbeMeasurementBase<TProbeWrapper, TProbeSample, TProbeTake, TProbeConfiguration> : SingleProbeMeasurementBase
        where TProbeWrapper : ProbeWrapperBase
        where TProbeSample : ProbeSampleBase
        where TProbeTake : SingleProbeTakeBase<TProbeSample, TProbeConfiguration>, new()
        where TProbeConfiguration : ProbeConfigurationBase
    {
        /// <summary>
        /// WARNING: This is very slow. Use .Skip accordingly
        /// </summary>
        public new List<TProbeTake> Takes { get { return base.Takes?.Cast<TProbeTake>().ToList(); } }
        /// <summary>
        /// Cast throws if a take in the averaging window is not a TProbeTake.
        /// </summary>
        protected new ReadOnlyCollection<TProbeTake> TakesForAverage { get { return base.TakesForAverage?.Cast<TProbeTake>().ToList().AsReadOnly(); } }
        /// <summary>
        /// Reads as null when the stored configuration is not a TProbeConfiguration, and that null
        /// is what new takes then receive.
        /// </summary>
        public new TProbeConfiguration MeasurementConfiguration { get { return base.MeasurementConfiguration as TProbeConfiguration; } }
        public SingleProbeMeasurementBase() : base()
        {

        }

        public SingleProbeMeasurementBase(ProbeType type) : base(type)
        {
        }

        public SingleProbeMeasurementBase(TProbeWrapper probeWrapper, ProbeType type) : base(probeWrapper, type)
        {
        }

        public SingleProbeMeasurementBase(TProbeWrapper probeWrapper, ProbeType type, TProbeConfiguration configuration) : base(probeWrapper, type, configuration)
        {
        }

        /// <summary>
        /// The event args are not used; the take is stamped with the configuration current when it
        /// is created, so later configuration changes do not reach takes that already exist.
        /// </summary>
        protected override SingleProbeTakeBase CreateNewTake(ProbeMeasurementEventArgsBase args)
        {
            var take = new TProbeTake();
            take.SetConfigurationMetaData(MeasurementConfiguration);

            return take;
        }
    }
}
