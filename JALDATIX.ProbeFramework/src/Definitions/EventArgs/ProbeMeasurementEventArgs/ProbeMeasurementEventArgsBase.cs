/*
 * Root of the measurement event argument hierarchy, holding the probe state and a UTC timestamp
 * taken at construction; the generic subclass adds an event-type enum. Inject copies another
 * instance level by level: each override calls its base first, then copies its own field if the
 * source matches at that level.
 */
using System;
using JALDATIX.ProbeFramework.Interfaces.EventArgs;

namespace JALDATIX.ProbeFramework.Definitions.EventArgs.ProbeMeasurementEventArgs
{
    public abstract class ProbeMeasurementEventArgsBase : IProbeMeasurementEventArgs
    {
        public ProbeState ProbeState { get; internal set; }
        public DateTime TimeStamp { get; internal set; }

        // Constructor
        public ProbeMeasurementEventArgsBase(ProbeState probeState = null)
        {
            this.ProbeState = probeState;
            TimeStamp = DateTime.UtcNow;
        }

        public virtual void Inject(ProbeMeasurementEventArgsBase other)
        {
            this.ProbeState = other.ProbeState;
            // Overwrites the construction-time timestamp, so an injected instance reports when the
            // source event was created.
            TimeStamp = other.TimeStamp;
        }
    }

    public abstract class ProbeMeasurementEventArgsBase<TProbeMeasurementEventType> : ProbeMeasurementEventArgsBase
        where TProbeMeasurementEventType : Enum
    {
        public TProbeMeasurementEventType MeasurementEventType { get; internal set; }

        public ProbeMeasurementEventArgsBase(TProbeMeasurementEventType measurementEventType, ProbeState probeState = null) : base(probeState)
        {
            MeasurementEventType = measurementEventType;
        }

        public override void Inject(ProbeMeasurementEventArgsBase other)
        {
            base.Inject(other);
            // A source using a different enum type fails this check and leaves the current event
            // type unchanged.
            if (other is ProbeMeasurementEventArgsBase<TProbeMeasurementEventType> castedOther)
            {
                this.MeasurementEventType = castedOther.MeasurementEventType;
            }
        }
    }
}
