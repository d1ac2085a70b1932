using System;
using JALDATIX.ProbeFramework.Interfaces.EventArgs;
using JALDATIX.ProbeFramework.Serializables.ProbeSamples;

namespace JALDATIX.ProbeFramework.Definitions.EventArgs.ProbeMeasurementEventArgs
{
    /// <summary>
    /// EventArgs of TMNano <see cref="ITMBaseMeasurementEventArgs"/>.
    /// </summary>
    public class TMNanoMeasurementEventArgs : TMBaseMeasurementEventArgs<TMNanoSample>
    {
        /// <summary>
        /// Constructor of <see cref="TMNanoMeasurementEventArgs"/>
        /// </summary>
        /// <param name="measurementEventType"></param>
        /// <param name="sample"></param>
        /// <param name="state"></param>
        public TMNanoMeasurementEventArgs(Enums.SimpleProbeMeasurementEventType measurementEventType, TMNanoSample sample = default, ProbeState state = default) : base(measurementEventType, sample, state)
        {
        }

        /// <summary>
        /// Constructor of <see cref="TMNanoMeasurementEventArgs"/> with parameterless.
        /// </summary>
        public TMNanoMeasurementEventArgs() : base()
        {
        }
    }
}
