using System;
using JALDATIX.ProbeFramework.Interfaces.EventArgs;
using JALDATIX.ProbeFramework.Serializables.ProbeSamples;

namespace JALDATIX.ProbeFramework.Definitions.EventArgs.ProbeMeasurementEventArgs
{
    /// <summary>
    /// EventArgs of CM825 <see cref="IProbeMeasurementEventArgs"/>.
    /// </summary>
    public class CM825MeasurementEventArgs : SimpleProbeMeasurementEventArgsBase<CM825Sample>
    {
        /// <summary>
        /// Constructor of <see cref="CM825MeasurementEventArgs"/>
        /// </summary>
        /// <param name="measurementEventType"></param>
        /// <param name="sample"></param>
        /// <param name="state"></param>
        public CM825MeasurementEventArgs(Enums.SimpleProbeMeasurementEventType measurementEventType, CM825Sample sample = default, ProbeState state = default) : base(measurementEventType, sample, state)
        {
        }
    }
}
