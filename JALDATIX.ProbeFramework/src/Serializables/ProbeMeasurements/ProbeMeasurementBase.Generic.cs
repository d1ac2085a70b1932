/*
 * Re-exposes the non-generic measurement base through concrete wrapper, event-args, sample, take
 * and configuration types. Most single values are cast with `as`, so a value of another type reads
 * as null rather than throwing. Take creation is routed through here: the base calls
 * CreateNewTakeGeneric, which casts the event args and forwards them to the typed abstract
 * CreateNewTake a subclass implements. Sample appending is offered publicly with typed parameters
 * and runs the same base flow that wrapper measurement events use.
 */
using System;
using System.Linq;
using JALDATIX.ProbeFramework.Definitions.Enums;
using JALDATIX.ProbeFramework.Interfaces;
using JALDATIX.ProbeFramework.Interfaces.EventArgs;
using System.Collections.ObjectModel;

namespace JALDATIX.ProbeFramework.Serializables.ProbeMeasurements
{
    [Serializable]
    public abstract class ProbeMeasurementBase<TProbeWrapper, TProbeMeasurementEventArgs, TProbeSample, TProbeTake, TProbeConfiguration> : ProbeMeasurementBase, IProbeMeasurement<TProbeWrapper, TProbeMeasurementEventArgs, TProbeSample, TProbeTake, TProbeConfiguration>, IProbeMeasurement

        where TProbeWrapper : class, IProbeWrapper
        where TProbeMeasurementEventArgs : class, IProbeMeasurementEventArgs
        where TProbeSample : class, IProbeSample
        where TProbeTake : class, IProbeTake
        where TProbeConfiguration : class, IProbeConfiguration
    {
        public new TProbeConfiguration MeasurementConfiguration { get { return base.MeasurementConfiguration as TProbeConfiguration; } }
        public new TProbeWrapper ProbeWrapper { get { return base.ProbeWrapper as TProbeWrapper; } }
        /// <summary>
        /// Builds a new list on every read, and Cast throws InvalidCastException if any stored take
        /// is not a TProbeTake.
        /// </summary>
        public new ReadOnlyCollection<TProbeTake> Takes { get { return base.Takes.Cast<TProbeTake>().ToList().AsReadOnly(); } }
        public new TProbeTake CurrentTake { get { return base.CurrentTake as TProbeTake; } }
        /// <summary>
        /// Same window of most recent takes as the base, copied into a new typed read-only list on
        /// each access.
        /// </summary>
        protected new ReadOnlyCollection<TProbeTake> TakesForAverage { get { return base.TakesForAverage.Cast<TProbeTake>().ToList().AsReadOnly(); } }

        public ProbeMeasurementBase() : base()
        {

        }
        public ProbeMeasurementBase(ProbeType type) : base(type)
        {
        }

        public ProbeMeasurementBase(TProbeWrapper probeWrapper, ProbeType type) : base(probeWrapper, type)
        {

        }

        public ProbeMeasurementBase(TProbeWrapper probeWrapper, ProbeType type, TProbeConfiguration configuration) : base(probeWrapper, type, configuration)
        {
        }

        /// <summary>
        /// If the args are not a TProbeMeasurementEventArgs, the `as` cast hands the subclass null.
        /// </summary>
        protected override IProbeTake CreateNewTakeGeneric(IProbeMeasurementEventArgs args) => CreateNewTake(args as TProbeMeasurementEventArgs);
        protected abstract TProbeTake CreateNewTake(TProbeMeasurementEventArgs args);

        /// <summary>
        /// Public typed entry point for appending a sample, which can start a new take, stop the
        /// probe or recalculate statistics exactly as a wrapper-driven sample does.
        /// </summary>
        public void AppendSampleToCurrentTake(TProbeSample sample, TProbeMeasurementEventArgs args)
        {
            base.AppendSampleToCurrentTake(sample, args);
        }


    }
}
