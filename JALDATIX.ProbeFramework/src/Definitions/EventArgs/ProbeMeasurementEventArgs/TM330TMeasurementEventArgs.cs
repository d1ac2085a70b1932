using System;
using JALDATIX.ProbeFramework.Interfaces.EventArgs;
using JALDATIX.ProbeFramework.Serializables.ProbeSamples;

namespace JALDATIX.ProbeFramework.Definitions.EventArgs.ProbeMeasurementEventArgs
{
    /// <summary>
    /// EventArgs of TM330T <see cref="ITMBaseMeasurementEventArgs"/>.
    /// </summary>
    public class TM330TMeasurementEventArgs : TMBaseMeasurementEventArgs<TM330TSample>
    {
        /// <summary>
        /// Constructor of <see cref="TM330TMeasurementEventArgs"/>
        /// </summary>
        /// <param name="measurementEventType"></param>
        /// <param name="sample"></param>
        /// <param name="state"></param>
        public TM330TMeasurementEventArgs(Enums.SimpleProbeMeasurementEventType measurementEventType, TM330TSample sample = default, ProbeState state = default) : base(measurementEventType, sample, state)
        {
        }

        /// <summary>
        /// Constructor of <see cref="TM330TMeasurementEventArgs"/> with parameterless.
        /// </summary>
        public TM330TMeasurementEventArgs() : base()
        {
        }
    }
}
