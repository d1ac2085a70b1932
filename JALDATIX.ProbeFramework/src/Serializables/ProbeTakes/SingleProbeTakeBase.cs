using JALDATIX.ProbeFramework.Serializables.ProbeConfigurations;
using System;

namespace JALDATIX.ProbeFramework.Serializables.ProbeTakes
{
    /// <summary> Base class for single probe takes like <see cref="CM825SingleTake"/>: one sample per take. </summary>
    [Serializable]
    public abstract class SingleProbeTakeBase : ProbeTakeBase
    {
        /// <summary> Returns <c>null</c>. No Default MeasurementTolerance implementation.</summary>
        protected override double? ToleranceCheckValue => default;

        public SingleProbeTakeBase()
        {
        }

        public SingleProbeTakeBase( ProbeConfigurationBase configuration ) : base( configuration )
        {
        }
    }
}
