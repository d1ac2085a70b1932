using System;
using JALDATIX.ProbeFramework.Interfaces.EventArgs;
using JALDATIX.ProbeFramework.Serializables.ProbeSamples;

namespace JALDATIX.ProbeFramework.Definitions.EventArgs.ProbeMeasurementEventArgs
{
    /// <summary>
    /// EventArgs of TMHex <see cref="ITMBaseMeasurementEventArgs{TTMProbeSample}"/>.
    /// </summary>
    public class TMHexMeasurementEventArgs : TMBaseMeasurementEventArgs<TMHexSample>
    {
        /// <summary>
        /// Constructor of <see cref="TMHexMeasurementEventArgs"/>
        /// </summary>
        /// <param name="measurementEventType"></param>
        /// <param name="sample"></param>
        /// <param name="state"></param>
        public TMHexMeasurementEventArgs(Enums.SimpleProbeMeasurementEventType measurementEventType, TMHexSample sample = default, ProbeState state = default) : base(measurementEventType, sample, state)
        {
        }

        /// <summary>
        /// Constructor of <see cref="TMHexMeasurementEventArgs"/> with parameterless.
        /// </summary>
        public TMHexMeasurementEventArgs() : base()
        {
        }
    }
}
