using System;
using JALDATIX.ProbeFramework.Interfaces.EventArgs;
using JALDATIX.ProbeFramework.Serializables.ProbeSamples;

namespace JALDATIX.ProbeFramework.Definitions.EventArgs.ProbeMeasurementEventArgs
{
    /// <summary>
    /// EventArgs of TMBase <see cref="ITMBaseMeasurementEventArgs"/>.
    /// </summary>
    public class TMBaseMeasurementEventArgs : SimpleProbeMeasurementEventArgsBase<TMBaseSample>
    {
        /// <summary>
        /// Constructor or <see cref="TMBaseMeasurementEventArgs"/>
        /// </summary>
        /// <param name="measurementEventType"></param>
        /// <param name="sample"></param>
        /// <param name="state"></param>
        public TMBaseMeasurementEventArgs(Enums.SimpleProbeMeasurementEventType measurementEventType = Enums.SimpleProbeMeasurementEventType.Undefined, TMBaseSample sample = default, ProbeState state = default) : base(measurementEventType, sample, state)
        {
        }

        /// <summary>
        /// Constructor of <see cref="TMBaseMeasurementEventArgs"/>
        /// </summary>
        public TMBaseMeasurementEventArgs() : base()
        {
        }
    }

    /// <summary>
    /// EventArgs of TMBase <see cref="ITMBaseMeasurementEventArgs{TTMProbeSample}"/>.
    /// </summary>
    public class TMBaseMeasurementEventArgs<TTMProbeSample> : TMBaseMeasurementEventArgs where TTMProbeSample : TMBaseSample
    {
        ///<inheritdoc cref="ITMBaseMeasurementEventArgs{TTMProbeSample}.MeasuredSample"/>
        public new TTMProbeSample MeasuredSample => base.MeasuredSample as TTMProbeSample;

        /// <summary>
        /// parameter Constructor or <see cref="TMBaseMeasurementEventArgs{TTMProbeSample}"/>
        /// </summary>
        /// <param name="measurementEventType"></param>
        /// <param name="sample"></param>
        /// <param name="state"></param>
        public TMBaseMeasurementEventArgs(Enums.SimpleProbeMeasurementEventType measurementEventType = Enums.SimpleProbeMeasurementEventType.Undefined, TTMProbeSample sample = default, ProbeState state = default) : base(measurementEventType, sample, state)
        {
        }

        /// <summary>
        /// Parameterless constructor of <see cref="TMBaseMeasurementEventArgs{TTMProbeSample}"/>
        /// </summary>
        public TMBaseMeasurementEventArgs() : base()
        {

        }
    }
}
