/*
 * Binds a PH905 sample and configuration to the single-take base and exposes the sample's pH
 * reading as a single-value container with unit None. The container stays null until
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
    public class PH905SingleTake : SingleProbeTakeBase<PH905Sample, PH905Configuration>
    {
        public SingleValueContainer<double> PHValue { get; private set; }

        public PH905SingleTake() : base() { }

        public PH905SingleTake(PH905Configuration config) : base(config) { }

        public PH905SingleTake(PH905Configuration config, PH905Sample sample) : base(config, sample) { }

        /// <summary>
        /// Each call replaces the container, so it reflects only the latest sample passed in.
        /// </summary>
        protected override void HandleSampleAppended(PH905Sample sample)
        {
            PHValue = new SingleValueContainer<double>(sample.PHValue);
        }
    }
}
