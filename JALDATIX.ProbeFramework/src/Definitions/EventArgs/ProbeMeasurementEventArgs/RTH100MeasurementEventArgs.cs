using System;
using JALDATIX.ProbeFramework.Interfaces.EventArgs;
using JALDATIX.ProbeFramework.Serializables.ProbeSamples;

namespace JALDATIX.ProbeFramework.Definitions.EventArgs.ProbeMeasurementEventArgs
{
    /// <summary>
    /// EventArgs of RTH100 <see cref="IProbeMeasurementEventArgs"/>.
    /// </summary>
    public class RTH100MeasurementEventArgs : SimpleProbeMeasurementEventArgsBase<RTH100Sample>
    {
        /// <summary>
        /// Constructor of <see cref="RTH100MeasurementEventArgs"/>
        /// </summary>
        /// <param name="measurementEventType"></param>
        /// <param name="sample"></param>
        /// <param name="state"></param>
        public RTH100MeasurementEventArgs(Enums.SimpleProbeMeasurementEventType measurementEventType, RTH100Sample sample = default, ProbeState state = default) : base(measurementEventType, sample, state)
        {
        }
    }
}
