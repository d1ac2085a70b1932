/*
 * Binds an SM815 sample and configuration to the single-take base and exposes the sample's sebum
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
    public class SM815SingleTake : SingleProbeTakeBase<SM815Sample, SM815Configuration>
    {
        public SingleValueContainer<double> Sebum { get; private set; }

        public SM815SingleTake() : base() { }

        public SM815SingleTake(SM815Configuration config) : base(config) { }

        public SM815SingleTake(SM815Configuration config, SM815Sample sample) : base(config, sample) { }

        /// <summary>
        /// Each call replaces the container, so it reflects only the latest sample passed in.
        /// </summary>
        protected override void HandleSampleAppended(SM815Sample sample)
        {
            Sebum = new SingleValueContainer<double>(sample.Sebum);
        }
    }
}
