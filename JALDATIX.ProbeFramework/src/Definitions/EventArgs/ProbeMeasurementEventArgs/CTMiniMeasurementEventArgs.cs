using System;
using JALDATIX.ProbeFramework.Interfaces.EventArgs;
using JALDATIX.ProbeFramework.Serializables.ProbeSamples;

namespace JALDATIX.ProbeFramework.Definitions.EventArgs.ProbeMeasurementEventArgs
{
    /// <summary>
    /// EventArgs of CTMini <see cref="IAdvancedProbeMeasurementEventArgs"/>.
    /// </summary>
    public class CTMiniMeasurementEventArgs : CutoBaseMeasurementEventArgs<CTMiniSample>
    {
        /// <summary>
        /// Constructor or <see cref="CTMiniMeasurementEventArgs"/>
        /// </summary>
        /// <param name="measurementEventType"></param>
        /// <param name="measuredSample"></param>
        /// <param name="probeState"></param>
        public CTMiniMeasurementEventArgs(Enums.AdvancedProbeMeasurementEventType measurementEventType, CTMiniSample measuredSample = default, ProbeState probeState = default) : base(measurementEventType, measuredSample, probeState)
        {
        }

        /// <summary>
        /// Constructor of <see cref="CTMiniMeasurementEventArgs"/>
        /// </summary>
        public CTMiniMeasurementEventArgs() : base()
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
            // Offset is copied only from another CTMini event. Any other source, including a plain
            // CutoBase event, leaves this Offset unchanged.
            if (other is CTMiniMeasurementEventArgs otherCTMiniEventArgs)
            {
                // A null Offset is copied as null, which clears any earlier value.
                this.Offset = otherCTMiniEventArgs.Offset;
            }
        }
    }
}
