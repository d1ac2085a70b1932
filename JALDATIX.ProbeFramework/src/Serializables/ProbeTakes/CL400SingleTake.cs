/*
 * Binds a CL400 sample and configuration to the single-take base and republishes the sample's LAB,
 * RGB and XYZ groups as single-value containers with unit None. The three containers stay null
 * until HandleSampleAppended has run.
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
    public class CL400SingleTake : SingleProbeTakeBase<CL400Sample, CL400Configuration>
    {
        public SingleValueContainer<LABValues> LAB { get; private set; }
        public SingleValueContainer<RGBValues> RGB { get; private set; }
        public SingleValueContainer<XYZValues> XYZ { get; private set; }

        public CL400SingleTake() : base() { }

        public CL400SingleTake(CL400Configuration config) : base(config) { }

        public CL400SingleTake(CL400Configuration config, CL400Sample sample) : base(config, sample) { }

        /// <summary>
        /// Each call builds fresh containers from the given sample and replaces the previous ones.
        /// The groups must be structs to satisfy the container's constraint, so each container
        /// holds its own copy.
        /// </summary>
        protected override void HandleSampleAppended(CL400Sample sample)
        {
            LAB = new SingleValueContainer<LABValues>(sample.LAB);
            RGB = new SingleValueContainer<RGBValues>(sample.RGB);
            XYZ = new SingleValueContainer<XYZValues>(sample.XYZ);
        }
    }
}
