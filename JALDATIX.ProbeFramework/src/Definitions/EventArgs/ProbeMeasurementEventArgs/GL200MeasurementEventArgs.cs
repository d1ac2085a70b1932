using System;
using JALDATIX.ProbeFramework.Interfaces.EventArgs;
using JALDATIX.ProbeFramework.Serializables.ProbeSamples;

namespace JALDATIX.ProbeFramework.Definitions.EventArgs.ProbeMeasurementEventArgs
{
    /// <summary>
    /// EventArgs of GL200 <see cref="IProbeMeasurementEventArgs"/>.
    /// </summary>
    public class GL200MeasurementEventArgs : SimpleProbeMeasurementEventArgsBase<GL200Sample>
    {
        /// <summary>
        /// Constructor of <see cref="GL200MeasurementEventArgs"/>
        /// </summary>
        /// <param name="measurementEventType"></param>
        /// <param name="sample"></param>
        /// <param name="state"></param>
        public GL200MeasurementEventArgs(Enums.SimpleProbeMeasurementEventType measurementEventType, GL200Sample sample = default, ProbeState state = default) : base(measurementEventType, sample, state)
        {
        }
    }
}
