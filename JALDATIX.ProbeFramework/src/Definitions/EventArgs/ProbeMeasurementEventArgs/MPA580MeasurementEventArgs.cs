using System;
using JALDATIX.ProbeFramework.Interfaces.EventArgs;
using JALDATIX.ProbeFramework.Serializables.ProbeSamples;

namespace JALDATIX.ProbeFramework.Definitions.EventArgs.ProbeMeasurementEventArgs
{
    /// <summary>
    /// EventArgs of MPA580 <see cref="IAdvancedProbeMeasurementEventArgs"/>.
    /// </summary>
    public class MPA580MeasurementEventArgs : CutoBaseMeasurementEventArgs<MPA580Sample>
    {
        /// <summary>
        /// Constructor or <see cref="MPA580MeasurementEventArgs"/>
        /// </summary>
        /// <param name="measurementEventType"></param>
        /// <param name="measuredSample"></param>
        /// <param name="probeState"></param>
        public MPA580MeasurementEventArgs(Enums.AdvancedProbeMeasurementEventType measurementEventType, MPA580Sample measuredSample = default, ProbeState probeState = default) : base(measurementEventType, measuredSample, probeState)
        {
        }

        /// <summary>
        /// Constructor of <see cref="MPA580MeasurementEventArgs"/>
        /// </summary>
        public MPA580MeasurementEventArgs() : base()
        {
        }

        /// <summary>
        /// Injects <see cref="ProbeMeasurementEventArgsBase"/> value to current object.
        /// </summary>
        /// <param name="other"></param>
        public override void Inject(ProbeMeasurementEventArgsBase other)
        {
            // The base fields are copied first, and Offset is then set on top of them.
            base.Inject(other);
            // Offset is copied only from another MPA580 event. Any other source, including a plain
            // CutoBase event, leaves this Offset unchanged.
            if (other is MPA580MeasurementEventArgs otherMPA580EventArgs)
            {
                // A null Offset is copied as null, which clears any earlier value.
                this.Offset = otherMPA580EventArgs.Offset;
            }
        }
    }
}
