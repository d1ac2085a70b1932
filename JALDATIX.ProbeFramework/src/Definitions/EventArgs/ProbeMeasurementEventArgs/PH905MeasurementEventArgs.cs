using System;
using JALDATIX.ProbeFramework.Interfaces.EventArgs;
using JALDATIX.ProbeFramework.Serializables.ProbeSamples;

namespace JALDATIX.ProbeFramework.Definitions.EventArgs.ProbeMeasurementEventArgs
{
    /// <summary>
    /// EventArgs of PH905 <see cref="IProbeMeasurementEventArgs"/>.
    /// </summary>
    public class PH905MeasurementEventArgs : SimpleProbeMeasurementEventArgsBase<PH905Sample>
    {
        /// <summary>
        /// Constructor of <see cref="PH905MeasurementEventArgs"/>
        /// </summary>
        /// <param name="measurementEventType"></param>
        /// <param name="sample"></param>
        /// <param name="state"></param>
        public PH905MeasurementEventArgs(Enums.SimpleProbeMeasurementEventType measurementEventType, PH905Sample sample = default, ProbeState state = default) : base(measurementEventType, sample, state)
        {
        }
    }
}
