/*
 * Event arguments for measurements whose sample is a concrete ProbeSampleBase and whose event type
 * is SimpleProbeMeasurementEventType.
 */
using JALDATIX.ProbeFramework.Definitions.Enums;
using JALDATIX.ProbeFramework.Serializables.ProbeSamples;

namespace JALDATIX.ProbeFramework.Definitions.EventArgs.ProbeMeasurementEventArgs
{
    public abstract class SimpleProbeMeasurementEventArgsBase : ProbeMeasurementEventArgsBase<SimpleProbeMeasurementEventType>
    {
        public ProbeSampleBase MeasuredSample { get; private set; }

        public SimpleProbeMeasurementEventArgsBase(SimpleProbeMeasurementEventType measurementEventType = SimpleProbeMeasurementEventType.Undefined,
            ProbeSampleBase measuredSample = null, ProbeState probeState = null) : base(measurementEventType, probeState)
        {
            MeasuredSample = measuredSample;
        }

        public override void Inject(ProbeMeasurementEventArgsBase other)
        {
            base.Inject(other);
            // An advanced event fails this check, so injecting one copies only the base fields and
            // keeps the current sample. A null sample in a simple source does overwrite the
            // current one.
            if (other is SimpleProbeMeasurementEventArgsBase castedOther)
            {
                this.MeasuredSample = castedOther.MeasuredSample;
            }
        }
    }
}
