/*
 * Binds an IDM800 sample and configuration to the single-take base and exposes the sample's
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
    public class IDM800SingleTake : SingleProbeTakeBase<IDM800Sample, IDM800Configuration>
    {
        public SingleValueContainer<double> IdmValue { get; private set; }

        public IDM800SingleTake() : base() { }

        public IDM800SingleTake(IDM800Configuration config) : base(config) { }

        public IDM800SingleTake(IDM800Configuration config, IDM800Sample sample) : base(config, sample) { }

        /// <summary>
        /// Each call replaces the container, so it reflects only the latest sample passed in.
        /// </summary>
        protected override void HandleSampleAppended(IDM800Sample sample)
        {
            IdmValue = new SingleValueContainer<double>(sample.IdmValue);
        }
    }
}
