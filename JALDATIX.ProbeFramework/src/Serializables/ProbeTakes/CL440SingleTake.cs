/*
 * Binds a CL440 sample and configuration to the single-take base and republishes the sample's LAB,
 * RGB and XYZ groups as single-value containers with unit None. The dark and light XYZ groups and
 * the LED values are not wrapped here. The containers stay null until HandleSampleAppended has
 * run.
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
    public class CL440SingleTake : SingleProbeTakeBase<CL440Sample, CL440Configuration>
    {
        public SingleValueContainer<LABValues> LAB { get; private set; }
        public SingleValueContainer<RGBValues> RGB { get; private set; }
        public SingleValueContainer<XYZValues> XYZ { get; private set; }

        public CL440SingleTake() : base() { }

        public CL440SingleTake(CL440Configuration config) : base(config) { }

        public CL440SingleTake(CL440Configuration config, CL440Sample sample) : base(config, sample) { }

        /// <summary>
        /// Replaces all three containers on each call, so they reflect only the latest sample
        /// passed in; each container stores a copy of the struct.
        /// </summary>
        protected override void HandleSampleAppended(CL440Sample sample)
        {
            LAB = new SingleValueContainer<LABValues>(sample.LAB);
            RGB = new SingleValueContainer<RGBValues>(sample.RGB);
            XYZ = new SingleValueContainer<XYZValues>(sample.XYZ);
        }
    }
}
