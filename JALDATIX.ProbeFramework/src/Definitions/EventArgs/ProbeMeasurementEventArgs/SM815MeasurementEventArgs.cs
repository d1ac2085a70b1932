using System;
using JALDATIX.ProbeFramework.Interfaces.EventArgs;
using JALDATIX.ProbeFramework.Serializables.ProbeSamples;

namespace JALDATIX.ProbeFramework.Definitions.EventArgs.ProbeMeasurementEventArgs
{
    /// <summary>
    /// EventArgs of SM815 <see cref="IAdvancedProbeMeasurementEventArgs"/>.
    /// </summary>
    public class SM815MeasurementEventArgs : AdvancedProbeMeasurementEventArgsBase<SM815Sample>
    {
        ///<inheritdoc cref="ISM815MeasurementEventArgs.TickCounter"/>
        public int TickCounter { get; internal set; }
        ///<inheritdoc cref="ISM815MeasurementEventArgs.MaxTicks"/>
        public int MaxTicks { get; internal set; }

        /// <summary>
        /// Constructor or <see cref="SM815MeasurementEventArgs"/>
        /// </summary>
        /// <param name="measurementEventType"></param>
        /// <param name="measuredSample"></param>
        /// <param name="probeState"></param>
        public SM815MeasurementEventArgs(Enums.AdvancedProbeMeasurementEventType measurementEventType, SM815Sample measuredSample = default, ProbeState probeState = default) : base(measurementEventType, measuredSample, probeState)
        {
        }

        /// <summary>
        /// Injects tick counter and max ticks to current SM815MeasurementEventArgs object.
        /// </summary>
        /// <param name="other"></param>
        public override void Inject(ProbeMeasurementEventArgsBase other)
        {
            // The base copy runs first, and the tick fields are set after it.
            base.Inject(other);
            // The tick fields are copied only from another SM815 event. Any other type leaves
            // TickCounter and MaxTicks as they were, which is 0 on a fresh object.
            if (other is SM815MeasurementEventArgs otherSM815Args)
            {
                // TickCounter and MaxTicks are copied together, so the pair always comes from one
                // source event.
                this.TickCounter = otherSM815Args.TickCounter;
                this.MaxTicks = otherSM815Args.MaxTicks;
            }
        }
    }
}
