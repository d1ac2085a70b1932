using System;
using JALDATIX.ProbeFramework.Interfaces.EventArgs;
using JALDATIX.ProbeFramework.Serializables.ProbeSamples;

namespace JALDATIX.ProbeFramework.Definitions.EventArgs.ProbeMeasurementEventArgs
{
    /// <summary>
    /// EventArgs of FR700 <see cref="IProbeMeasurementEventArgs"/>.
    /// </summary>
    public class FR700MeasurementEventArgs : SimpleProbeMeasurementEventArgsBase<FR700Sample>
    {
        /// <summary>
        /// Constructor of <see cref="FR700MeasurementEventArgs"/>
        /// </summary>
        /// <param name="measurementEventType"></param>
        /// <param name="sample"></param>
        /// <param name="state"></param>
        public FR700MeasurementEventArgs(Enums.SimpleProbeMeasurementEventType measurementEventType, FR700Sample sample = default, ProbeState state = default) : base(measurementEventType, sample, state)
        {
        }
    }
}
