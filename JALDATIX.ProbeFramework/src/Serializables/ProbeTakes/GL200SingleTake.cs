/*
 * Binds a GL200 sample and configuration to the single-take base and exposes the sample's gloss
 * group as a single-value container with unit None. The container stays null until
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
    public class GL200SingleTake : SingleProbeTakeBase<GL200Sample, GL200Configuration>
    {
        /// <summary>
        /// The setter is internal, so other code in this assembly can also replace the container.
        /// </summary>
        public SingleValueContainer<GlossyValues> GlossyValues { get; internal set; }

        public GL200SingleTake() : base() { }

        public GL200SingleTake(GL200Configuration config) : base(config) { }

        public GL200SingleTake(GL200Configuration config, GL200Sample sample) : base(config, sample) { }

        /// <summary>
        /// Replaces the container on each call; because the group is a struct, the container keeps
        /// its own copy.
        /// </summary>
        protected override void HandleSampleAppended(GL200Sample sample)
        {
            GlossyValues = new SingleValueContainer<GlossyValues>(sample.GlossyValues);
        }
    }
}
