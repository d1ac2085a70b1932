using System;
using JALDATIX.ProbeFramework.Interfaces.EventArgs;
using JALDATIX.ProbeFramework.Serializables.ProbeSamples;

namespace JALDATIX.ProbeFramework.Definitions.EventArgs.ProbeMeasurementEventArgs
{
    /// <summary>
    /// EventArgs of MX18 <see cref="IProbeMeasurementEventArgs"/>.
    /// </summary>
    public class MX18MeasurementEventArgs : SimpleProbeMeasurementEventArgsBase<MX18Sample>
    {
        /// <summary>
        /// Constructor of <see cref="MX18MeasurementEventArgs"/>
        /// </summary>
        /// <param name="measurementEventType"></param>
        /// <param name="sample"></param>
        /// <param name="state"></param>
        public MX18MeasurementEventArgs(Enums.SimpleProbeMeasurementEventType measurementEventType, MX18Sample sample = default, ProbeState state = default) : base(measurementEventType, sample, state)
        {
        }
    }
}
