/*
 * Binds an FR700 sample and configuration to the single-take base and exposes the sample's
 * friction value as a single-value container with unit None. The container stays null until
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
    public class FR700SingleTake : SingleProbeTakeBase<FR700Sample, FR700Configuration>
    {
        public SingleValueContainer<double> FrictioValue { get; private set; }

        public FR700SingleTake() : base() { }

        public FR700SingleTake(FR700Configuration config) : base(config) { }

        public FR700SingleTake(FR700Configuration config, FR700Sample sample) : base(config, sample) { }

        /// <summary>
        /// Each call replaces the container, so it shows only the latest sample passed in.
        /// </summary>
        protected override void HandleSampleAppended(FR700Sample sample)
        {
            FrictioValue = new SingleValueContainer<double>(sample.FrictioValue);
        }
    }
}
