/*
 * Event arguments for measurements carrying a sample typed as IProbeSample; the generic subclass
 * exposes that sample as a specific type. Inject first lets the base classes copy state, timestamp
 * and event type. It then copies the sample only when the source is also an advanced event.
 */
using JALDATIX.ProbeFramework.Definitions.Enums;
using JALDATIX.ProbeFramework.Interfaces;

namespace JALDATIX.ProbeFramework.Definitions.EventArgs.ProbeMeasurementEventArgs
{
    public abstract class AdvancedProbeMeasurementEventArgsBase : ProbeMeasurementEventArgsBase<AdvancedProbeMeasurementEventType>
    {
        public IProbeSample MeasuredSample { get; private set; }


        public AdvancedProbeMeasurementEventArgsBase(AdvancedProbeMeasurementEventType measurementEventType = AdvancedProbeMeasurementEventType.Undefined,
            IProbeSample measuredSample = null, ProbeState probeState = null) : base(measurementEventType, probeState)
        {
            MeasuredSample = measuredSample;
        }
        public override void Inject(ProbeMeasurementEventArgsBase other)
        {
            base.Inject(other);
            if (other is AdvancedProbeMeasurementEventArgsBase castedOther)
            {
                this.MeasuredSample = castedOther.MeasuredSample;
            }
        }
    }

    public abstract class AdvancedProbeMeasurementEventArgsBase<TProbeSample> : AdvancedProbeMeasurementEventArgsBase where TProbeSample : class, IProbeSample
    {
        /// <summary>
        /// Hides the base property and casts with as, so it reads null whenever the stored sample
        /// is not a TProbeSample. This happens, for example, after Inject copies a sample of
        /// another type.
        /// </summary>
        public new TProbeSample MeasuredSample => base.MeasuredSample as TProbeSample;

        public AdvancedProbeMeasurementEventArgsBase(AdvancedProbeMeasurementEventType measurementEventType = AdvancedProbeMeasurementEventType.Undefined,
            TProbeSample measuredSample = null, ProbeState probeState = null) : base(measurementEventType, measuredSample, probeState) { }
    }
}
