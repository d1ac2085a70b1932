/*
 * Binds an MB560 sample and configuration to the single-take base, wraps the sample's maximum in a
 * single-value container with unit None, and keeps the sample's series of readings. Both stay null
 * until HandleSampleAppended has run.
 */
using System;
using System.Collections.Generic;
using JALDATIX.ProbeFramework.Interfaces;
using JALDATIX.ProbeFramework.Serializables.ProbeConfigurations;
using JALDATIX.ProbeFramework.Serializables.ProbeSamples;
using JALDATIX.ProbeFramework.Serializables.ProbeTakes.Container;
using JALDATIX.ProbeFramework.Serializables.Structs;
using JALDATIX;

namespace JALDATIX.ProbeFramework.Serializables.ProbeTakes
{
    [System.Serializable]
    public class MB560SingleTake : SingleProbeTakeBase<MB560Sample, MB560Configuration>
    {
        public SingleValueContainer<double> MeiboMaxValue { get; private set; }
        public List<double> MeiboValues { get; private set; }

        public MB560SingleTake() : base() { }

        public MB560SingleTake(MB560Configuration config) : base(config) { }

        public MB560SingleTake(MB560Configuration config, MB560Sample sample) : base(config, sample) { }

        /// <summary>
        /// The maximum is copied into a new container, but the list is the sample's own instance,
        /// so changes made through the sample or the take are seen by both. The list is null when
        /// the sample was built without one.
        /// </summary>
        protected override void HandleSampleAppended(MB560Sample sample)
        {
            MeiboMaxValue = new SingleValueContainer<double>(sample.MeiboMax);
            MeiboValues = sample.MeiboValues;
        }
    }
}
