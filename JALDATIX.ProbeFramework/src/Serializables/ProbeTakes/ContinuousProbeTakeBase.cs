using JALDATIX.ProbeFramework.Interfaces;
using JALDATIX.ProbeFramework.Serializables.ProbeConfigurations;
using JALDATIX.ProbeFramework.Serializables.ProbeTakes.Container;
using JALDATIX;
using System;
using System.Collections.Generic;
using System.Linq;

namespace JALDATIX.ProbeFramework.Serializables.ProbeTakes
{
    /// <summary> Base class for continuous probe take classes like <see cref="MX18Take"/> to get specific values from a specific <see cref="IProbe"/>. </summary>
    [Serializable]
    public abstract class ContinuousProbeTakeBase : ProbeTakeBase
    {
        /// <summary>
        /// Set by the generic subclass to the first sample's TimeOfMeasurement when that sample is
        /// appended. MeasurementDuration is measured from it.
        /// </summary>
        protected DateTime _startTime;

        /// <summary>
        /// The total time of measurement: takes the last measurement time and subtracts the first measurement time from it <br/>
        /// The time when the probe measured first: Archived at <see cref="ProbeTakeBase.AppendSample(IProbeSample)"/>
        /// </summary>
        public TimeSpan MeasurementDuration { get; protected set; }

        /// <summary>
        /// Holds all <see cref="IProbeTake"/> measurements that were taken continuously while the probe was measuring. <br/>
        /// Each value has its own <see cref="ContinuousValueContainer"/>, thus multiple lists are used. <br/>
        /// Example: <see cref="MX18Take"/> has two continuous values: Erythema and Liver Pigmentation. Thus there are two lists: <br/>
        /// <see cref="ContinuousErythema"/> for erythema values, <see cref="ContinuousLiverPigmentation"/> for Liver Pigmentation values. <br/>
        /// The first measurement is at index [0] following by [1], [2] ... [Count()] which is the most recent measurement of the respective lists. 
        /// </summary>
        public List<ContinuousValueContainer> ContinuousMeasurements { get; protected set; }

        /// <summary>
        /// Holds all the statistics that are not the <see cref="ProbeTakeBase.Average"/>, <see cref="ProbeTakeBase.AveragePerSecond"/>, <see cref="ProbeTakeBase.Minimum"/>
        /// and <see cref="ProbeTakeBase.Maximum"/> values of a <see cref="IProbeTake"/>.
        /// </summary>
        public List<SingleValueContainer> NonDefaultStatistics { get; protected set; }
        /// <summary> Returns <c>null</c>. No Default MeasurementTolerance implementation.</summary>
        protected override double? ToleranceCheckValue => default;

        /// <summary>
        /// Leaves the lists unset; the generic subclass constructors fill them.
        /// </summary>
        public ContinuousProbeTakeBase()
        {
        }

        /// <summary>
        /// Passes the configuration on and leaves the lists unset for the generic subclass to fill.
        /// </summary>
        public ContinuousProbeTakeBase( ProbeConfigurationBase configuration ) : base( configuration )
        {
        }

        /// <summary>
        /// Indicates if <see cref="ContinuousProbeTakeBase"/> inherited classes use <see cref="SingleValueContainer"/>.
        /// </summary>
        public abstract bool IncludesNonDefaultStatistics { get; }

        /// <inheritdoc />
        protected override void HandleSampleAppendedGeneric( IProbeSample sample )
        {
            // Nothing  
        }

        /// <inheritdoc />
        protected override void HandleTakeFinishedGeneric()
        {
            // Nothing  
        }
    }
}
