/*
 * Publishes a CM825 moisture reading as a single-value container and supplies it as the value for
 * the base class's tolerance check.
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
    public class CM825SingleTake : SingleProbeTakeBase<CM825Sample, CM825Configuration>
    {
        public SingleValueContainer<double> Moisture { get; private set; }

        /// <summary>
        /// Null until a sample has been handled, because Moisture is only assigned in
        /// HandleSampleAppended.
        /// </summary>
        protected override double? ToleranceCheckValue => Moisture?.Value;

        public CM825SingleTake() : base() { }

        public CM825SingleTake(CM825Configuration config) : base(config) { }

        public CM825SingleTake(CM825Configuration config, CM825Sample sample) : base(config, sample) { }

        /// <summary>
        /// Replaces the container on each call, so the tolerance value always follows the latest
        /// sample passed here.
        /// </summary>
        protected override void HandleSampleAppended(CM825Sample sample)
        {
            Moisture = new SingleValueContainer<double>(sample.Moisture);
        }
    }
}
