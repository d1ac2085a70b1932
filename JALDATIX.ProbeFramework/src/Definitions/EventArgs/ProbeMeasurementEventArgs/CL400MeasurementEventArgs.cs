using System;
using JALDATIX.ProbeFramework.Interfaces.EventArgs;
using JALDATIX.ProbeFramework.Serializables.ProbeSamples;

namespace JALDATIX.ProbeFramework.Definitions.EventArgs.ProbeMeasurementEventArgs
{
    /// <summary>
    /// EventArgs of CL400 <see cref="IProbeMeasurementEventArgs"/>.
    /// </summary>
    public class CL400MeasurementEventArgs : SimpleProbeMeasurementEventArgsBase<CL400Sample>
    {
        /// <summary>
        /// Constructor of <see cref="CL400MeasurementEventArgs"/>
        /// </summary>
        /// <param name="measurementEventType"></param>
        /// <param name="sample"></param>
        /// <param name="state"></param>
        public CL400MeasurementEventArgs(Enums.SimpleProbeMeasurementEventType measurementEventType, CL400Sample sample = default, ProbeState state = default) : base(measurementEventType, sample, state)
        {
        }
    }
}
