using System;
using JALDATIX.ProbeFramework.Interfaces.EventArgs;
using JALDATIX.ProbeFramework.Serializables.ProbeSamples;

namespace JALDATIX.ProbeFramework.Definitions.EventArgs.ProbeMeasurementEventArgs
{
    /// <summary>
    /// EventArgs of CutoBase <see cref="IAdvancedProbeMeasurementEventArgs"/>.
    /// </summary>
    public class CutoBaseMeasurementEventArgs : AdvancedProbeMeasurementEventArgsBase<CutoBaseSample>
    {
        ///<inheritdoc cref="ICutoBaseMeasurementEventArgs.Offset"/>
        public double? Offset { get; internal set; }

        /// <summary>
        /// Constructor or <see cref="CutoBaseMeasurementEventArgs"/>
        /// </summary>
        /// <param name="measurementEventType"></param>
        /// <param name="sample"></param>
        /// <param name="state"></param>
        public CutoBaseMeasurementEventArgs(Enums.AdvancedProbeMeasurementEventType measurementEventType = Enums.AdvancedProbeMeasurementEventType.Undefined, CutoBaseSample sample = default, ProbeState state = default) : base(measurementEventType, sample, state)
        {
        }

        /// <summary>
        /// Constructor of <see cref="CutoBaseMeasurementEventArgs"/>
        /// </summary>
        public CutoBaseMeasurementEventArgs() : base()
        {
        }
    }

    /// <summary>
    /// EventArgs of CutoBase <see cref="IAdvancedProbeMeasurementEventArgs"/>.
    /// </summary>
    public class CutoBaseMeasurementEventArgs<TCutoProbeSample> : CutoBaseMeasurementEventArgs where TCutoProbeSample : CutoBaseSample
    {
        ///<inheritdoc cref="ProbeMeasurementEventArgsBase.MeasuredSample"/>
        public new TCutoProbeSample MeasuredSample => base.MeasuredSample as TCutoProbeSample;

        /// <summary>
        /// parameter Constructor or <see cref="CutoBaseMeasurementEventArgs{TCutoProbeSample}"/>
        /// </summary>
        /// <param name="measurementEventType"></param>
        /// <param name="sample"></param>
        /// <param name="state"></param>
        public CutoBaseMeasurementEventArgs(Enums.AdvancedProbeMeasurementEventType measurementEventType = Enums.AdvancedProbeMeasurementEventType.Undefined, TCutoProbeSample sample = default, ProbeState state = default) : base(measurementEventType, sample, state)
        {
        }

        /// <summary>
        /// Parameterless constructor of <see cref="CutoBaseMeasurementEventArgs{TCutoProbeSample}"/>
        /// </summary>
        public CutoBaseMeasurementEventArgs() : base()
        {
        }
    }
}
