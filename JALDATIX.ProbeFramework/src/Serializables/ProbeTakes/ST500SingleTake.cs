/*
 * Binds an ST500 sample and configuration to the single-take base and exposes the sample's
 * temperature as a single-value container with unit None. The container stays null until
 * HandleSampleAppended has run.
 */
using System;
using JALDATIX.ProbeFramework.Interfaces;
using JALDATIX.ProbeFramework.Serializables.ProbeConfigurations;
using JALDATIX.ProbeFramework.Serializables.ProbeSamples;
using JALDATIX.ProbeFramework.Serializables.ProbeTakes.Container;
using JALDATIX.ProbeFramework.Serializables.Structs;
using JALDATIX.Standard.Serializables;
using JALDATIX;

namespace JALDATIX.ProbeFramework.Serializables.ProbeTakes
{
    [System.Serializable]
    public class ST500SingleTake : SingleProbeTakeBase<ST500Sample, ST500Configuration>
    {
        public SingleValueContainer<Temperature> Temperature { get; private set; }

        public ST500SingleTake() : base() { }

        public ST500SingleTake(ST500Configuration config) : base(config) { }

        public ST500SingleTake(ST500Configuration config, ST500Sample sample) : base(config, sample) { }

        /// <summary>
        /// Temperature must be a struct to satisfy the container's constraint, so the new container
        /// holds a copy; each call replaces the previous container.
        /// </summary>
        protected override void HandleSampleAppended(ST500Sample sample)
        {
            Temperature = new SingleValueContainer<Temperature>(sample.Temperature);
        }
    }
}
