using System;
using JALDATIX.ProbeFramework.Interfaces.EventArgs;
using JALDATIX.ProbeFramework.Serializables.ProbeSamples;

namespace JALDATIX.ProbeFramework.Definitions.EventArgs.ProbeMeasurementEventArgs
{
    /// <summary>
    /// EventArgs of TM300 <see cref="ITMBaseMeasurementEventArgs"/>.
    /// </summary>
    public class TM300MeasurementEventArgs : TMBaseMeasurementEventArgs<TM300Sample>
    {
        /// <summary>
        /// Constructor of <see cref="TM300MeasurementEventArgs"/>
        /// </summary>
        /// <param name="measurementEventType"></param>
        /// <param name="sample"></param>
        /// <param name="state"></param>
        public TM300MeasurementEventArgs(Enums.SimpleProbeMeasurementEventType measurementEventType, TM300Sample sample = default, ProbeState state = default) : base(measurementEventType, sample, state)
        {
        }

        /// <summary>
        /// Constructor of <see cref="TM300MeasurementEventArgs"/> with parameterless.
        /// </summary>
        public TM300MeasurementEventArgs() : base()
        {
        }
    }
}
