/*
 * Common base for probe samples: it stamps local time on construction, can carry an ambient
 * condition, and holds an index and an elapsed time for the caller to fill in. Copy returns a deep
 * copy through the shared DeepCopy extension.
 */
using System;
using JALDATIX.Standard.Serializables;
using JALDATIX.Standard.Extensions;
using JALDATIX.ProbeFramework.Serializables.Structs;
using JALDATIX;
using JALDATIX.ProbeFramework.Interfaces;

namespace JALDATIX.ProbeFramework.Serializables.ProbeSamples
{
    [System.Serializable]
    public abstract class ProbeSampleBase : IProbeSample, ISampleBase
    {
        public AmbientCondition? AmbientCondition { get; private set; }
        /// <summary>
        /// False after the parameterless constructor, because AmbientCondition has a private setter
        /// and only the other constructor assigns it.
        /// </summary>
        public bool HasAmbientCondition => AmbientCondition.HasValue;

        public int Index { get; set; }
        public DateTime TimeOfMeasurement { get; set; }

        public TimeSpan ElapsedTime { get; set; }
        /// <summary>
        /// Gives fractional seconds; for example, a TimeSpan of 1500 ms gives 1.5.
        /// </summary>
        public double ElapsedTime_s => ElapsedTime.TotalSeconds;

        public ProbeSampleBase()
        {
            TimeOfMeasurement = DateTime.Now;
        }

        /// <summary>
        /// Chains to this() first, so the timestamp is set before the condition is stored.
        /// </summary>
        public ProbeSampleBase(AmbientCondition ambientCondition) : this()
        {
            AmbientCondition = ambientCondition;
        }

        public ProbeSampleBase Copy ()
        {
            return this.DeepCopy();
        }
    }
}
