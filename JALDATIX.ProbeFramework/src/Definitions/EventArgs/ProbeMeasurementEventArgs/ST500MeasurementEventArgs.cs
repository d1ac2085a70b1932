using System;
using JALDATIX.ProbeFramework.Interfaces.EventArgs;
using JALDATIX.ProbeFramework.Serializables.ProbeSamples;

namespace JALDATIX.ProbeFramework.Definitions.EventArgs.ProbeMeasurementEventArgs
{
    /// <summary>
    /// EventArgs of ST500 <see cref="IProbeMeasurementEventArgs"/>.
    /// </summary>
    public class ST500MeasurementEventArgs : SimpleProbeMeasurementEventArgsBase<ST500Sample>
    {
        /// <summary>
        /// Constructor of <see cref="ST500MeasurementEventArgs"/>
        /// </summary>
        /// <param name="measurementEventType"></param>
        /// <param name="sample"></param>
        /// <param name="state"></param>
        public ST500MeasurementEventArgs(Enums.SimpleProbeMeasurementEventType measurementEventType, ST500Sample sample = default, ProbeState state = default) : base(measurementEventType, sample, state)
        {
        }
    }
}
