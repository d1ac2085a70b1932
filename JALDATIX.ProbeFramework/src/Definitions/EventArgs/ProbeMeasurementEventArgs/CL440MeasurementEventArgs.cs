using System;
using JALDATIX.ProbeFramework.Interfaces.EventArgs;
using JALDATIX.ProbeFramework.Serializables.ProbeSamples;

namespace JALDATIX.ProbeFramework.Definitions.EventArgs.ProbeMeasurementEventArgs
{
    /// <summary>
    /// EventArgs of CL440 <see cref="IProbeMeasurementEventArgs"/>.
    /// </summary>
    public class CL440MeasurementEventArgs : SimpleProbeMeasurementEventArgsBase<CL440Sample>
    {
        /// <summary>
        /// Constructor of <see cref="CL440MeasurementEventArgs"/>
        /// </summary>
        /// <param name="measurementEventType"></param>
        /// <param name="sample"></param>
        /// <param name="state"></param>
        public CL440MeasurementEventArgs(Enums.SimpleProbeMeasurementEventType measurementEventType, CL440Sample sample = default, ProbeState state = default) : base(measurementEventType, sample, state)
        {
        }
    }
}
