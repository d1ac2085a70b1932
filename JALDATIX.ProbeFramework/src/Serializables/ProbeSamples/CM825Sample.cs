/*
 * Wraps a single moisture reading; base() stamps the measurement time at construction and leaves
 * the ambient condition unset.
 */
using System;
using JALDATIX.Standard.Serializables;

namespace JALDATIX.ProbeFramework.Serializables.ProbeSamples
{
    [System.Serializable]
    public class CM825Sample : ProbeSampleBase
    {
        public double Moisture { get; set; }

        public CM825Sample (double moisture) : base ()
        {
            Moisture = moisture;
        }
    }
}
