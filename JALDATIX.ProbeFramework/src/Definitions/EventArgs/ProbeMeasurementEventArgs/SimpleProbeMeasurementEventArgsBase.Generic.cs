using System;
using System.Linq;
using JALDATIX.ProbeFramework.Serializables.ProbeSamples;

namespace JALDATIX.ProbeFramework.Definitions.EventArgs.ProbeMeasurementEventArgs
{
    /// <summary>
    /// Simple probe measurement eventargs base. All simple probes that are connected via the simple probe interface with PC should have measurement eventargs that inherit from this base class.
    /// </summary>
    public abstract class SimpleProbeMeasurementEventArgsBase<TProbeSample> : SimpleProbeMeasurementEventArgsBase where TProbeSample : ProbeSampleBase
    {
        /// <summary>
        /// The final measurement value of the probe physical magnitude.
        /// </summary>
        public new TProbeSample MeasuredSample => base.MeasuredSample as TProbeSample;

        /// <summary>
        /// Constructor of <see cref="SimpleProbeMeasurementEventArgsBase{TProbeSample}"/>
        /// </summary>
        /// <param name="measurementEventType"></param>
        /// <param name="measuredSample"></param>
        /// <param name="probeState"></param>
        public SimpleProbeMeasurementEventArgsBase(Enums.SimpleProbeMeasurementEventType measurementEventType = Enums.SimpleProbeMeasurementEventType.Undefined, TProbeSample measuredSample = default, ProbeState probeState = default)
            : base(measurementEventType, measuredSample, probeState)
        {
        }
    }
}
