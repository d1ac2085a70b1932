using System;
using JALDATIX.ProbeFramework.Interfaces.EventArgs;
using JALDATIX.ProbeFramework.Serializables.ProbeSamples;

namespace JALDATIX.ProbeFramework.Definitions.EventArgs.ProbeMeasurementEventArgs
{
    /// <summary>
    /// EventArgs of IDM800 <see cref="IProbeMeasurementEventArgs"/>.
    /// </summary>
    public class IDM800MeasurementEventArgs : SimpleProbeMeasurementEventArgsBase<IDM800Sample>
    {
        /// <summary>
        /// Constructor of <see cref="IDM800MeasurementEventArgs"/>
        /// </summary>
        /// <param name="measurementEventType"></param>
        /// <param name="sample"></param>
        /// <param name="state"></param>
        public IDM800MeasurementEventArgs(Enums.SimpleProbeMeasurementEventType measurementEventType, IDM800Sample sample = default, ProbeState state = default) : base(measurementEventType, sample, state)
        {
        }
    }
}
