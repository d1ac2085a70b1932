/*
 * Binds an MX18 sample and configuration to the single-take base and exposes the melanin and
 * erythema readings as two single-value containers with unit None. Both stay null until
 * HandleSampleAppended has run.
 */
using System;
using JALDATIX.ProbeFramework.Interfaces;
using JALDATIX.ProbeFramework.Serializables.ProbeConfigurations;
using JALDATIX.ProbeFramework.Serializables.ProbeSamples;
using JALDATIX.ProbeFramework.Serializables.ProbeTakes.Container;
using JALDATIX.ProbeFramework.Serializables.Structs;
using JALDATIX;

namespace JALDATIX.ProbeFramework.Serializables.ProbeTakes
{
    [System.Serializable]
    public class MX18SingleTake : SingleProbeTakeBase<MX18Sample, MX18Configuration>
    {
        public SingleValueContainer<double> Melanin { get; private set; }
        public SingleValueContainer<double> Erythema { get; private set; }

        public MX18SingleTake() : base() { }

        public MX18SingleTake(MX18Configuration config) : base(config) { }

        public MX18SingleTake(MX18Configuration config, MX18Sample sample) : base(config, sample) { }

        /// <summary>
        /// Replaces both containers together on each call, so they always come from the same
        /// sample.
        /// </summary>
        protected override void HandleSampleAppended(MX18Sample sample)
        {
            Melanin = new SingleValueContainer<double>(sample.Melanin);
            Erythema = new SingleValueContainer<double>(sample.Erythema);
        }
    }
}
