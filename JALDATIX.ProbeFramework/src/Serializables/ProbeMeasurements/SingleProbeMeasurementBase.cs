/*
 * Single-probe measurement in which each take holds one sample: HandleSampleAppended finishes the
 * current take right away, so the next appended sample finds it complete and starts a new take.
 * Average and spread are always null, so tolerance flagging and the spread stop condition never
 * apply here.
 */
using JALDATIX.ProbeFramework.Definitions.EventArgs.ProbeMeasurementEventArgs;
using JALDATIX.ProbeFramework.Definitions.Enums;
using JALDATIX.ProbeFramework.Interfaces;
using JALDATIX.ProbeFramework.Serializables.ProbeConfigurations;
using JALDATIX.ProbeFramework.Serializables.ProbeSamples;
using JALDATIX.ProbeFramework.Serializables.ProbeTakes;
using JALDATIX.ProbeFramework.Serializables.ProbeWrapper;
using JALDATIX.Standard.Extensions;
using JALDATIX;
using System;

namespace JALDATIX.ProbeFramework.Serializables.ProbeMeasurements
{
    [Serializable]
    public abstract class SingleProbeMeasurementBase : ProbeMeasurementBase<ProbeWrapperBase, ProbeMeasurementEventArgsBase, ProbeSampleBase, SingleProbeTakeBase, ProbeConfigurationBase>
    {
        public SingleProbeMeasurementBase() : base()
        {

        }
        public SingleProbeMeasurementBase(ProbeType type): base(type)
        {
        }

        public SingleProbeMeasurementBase(ProbeWrapperBase probeWrapper, ProbeType type) : base(probeWrapper, type)
        {
            
        }

        public SingleProbeMeasurementBase(ProbeWrapperBase probeWrapper, ProbeType type, ProbeConfigurationBase configuration) : base(probeWrapper, type, configuration)
        {
        }

        /// <summary>
        /// Null here means HandleAcceptedMeasurementToleranceChanged never flags takes at this
        /// level.
        /// </summary>
        protected override double? CurrentAverage => null;

        protected override double? CurrentSpread => null;

        /// <summary>
        /// Finishing after every sample gives each take exactly one sample and triggers the
        /// take-finished recalculation per sample.
        /// </summary>
        protected override void HandleSampleAppended()
        {
            FinishCurrentTake();
        }
    }
}
