using System;
using JALDATIX.ProbeFramework.Interfaces.EventArgs;
using JALDATIX.ProbeFramework.Serializables.ProbeSamples;

namespace JALDATIX.ProbeFramework.Definitions.EventArgs.ProbeMeasurementEventArgs
{
    /// <summary>
    /// EventArgs of <see cref="IMB560MeasurementEventArgs"/>
    /// </summary>
    public class MB560MeasurementEventArgs : AdvancedProbeMeasurementEventArgsBase<MB560Sample>
    {
        ///<inheritdoc cref="IMB560MeasurementEventArgs.TickCounter"/>
        public int TickCounter { get; internal set; }
        ///<inheritdoc cref="IMB560MeasurementEventArgs.MaxTicks"/>
        public int MaxTicks { get; internal set; }
        /// <summary>
        /// Constructor of <see cref="MB560MeasurementEventArgs"/>
        /// </summary>
        /// <param name="measurementEventType"></param>
        /// <param name="measuredSample"></param>
        /// <param name="probeState"></param>
        public MB560MeasurementEventArgs(Enums.AdvancedProbeMeasurementEventType measurementEventType, MB560Sample measuredSample = default, ProbeState probeState = default) : base(measurementEventType, measuredSample, probeState)
        {
        }

        /// <summary>
        /// Injects tick counter and max ticks to current MB560MeasurementEventArgs object.
        /// </summary>
        /// <param name="other"></param>
        public override void Inject(ProbeMeasurementEventArgsBase other)
        {
            // The base copy runs first, and the tick fields are set after it.
            base.Inject(other);
            // The tick fields are copied only from another MB560 event. Any other type leaves
            // TickCounter and MaxTicks as they were, which is 0 on a fresh object.
            if (other is MB560MeasurementEventArgs otherMB560Args)
            {
                // TickCounter and MaxTicks are copied together, so the pair always comes from one
                // source event.
                this.TickCounter = otherMB560Args.TickCounter;
                this.MaxTicks = otherMB560Args.MaxTicks;
            }
        }
    }
}
