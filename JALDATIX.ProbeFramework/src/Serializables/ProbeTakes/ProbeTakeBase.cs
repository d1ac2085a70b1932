using JALDATIX.ProbeFramework.Interfaces;
using JALDATIX.ProbeFramework.Serializables.ProbeConfigurations;
using JALDATIX;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace JALDATIX.ProbeFramework.Serializables.ProbeTakes
{
    /// <summary>
    /// Base class of all probe takes: the samples of one take, the configuration they were taken
    /// with, the first ambient condition among them and the completion and tolerance flags.
    /// </summary>
    [Serializable]
    public abstract class ProbeTakeBase : IProbeTake
    {
        private readonly List<IProbeSample> _samples = new List<IProbeSample>();

        /// <summary>
        /// The <see cref="ProbeConfigurationBase"/> the take was measured with.
        /// </summary>
        public ProbeConfigurationBase ConfigurationMetaData { get; private set; }

        /// <summary>
        /// All samples of the take, oldest first.
        /// </summary>
        public ReadOnlyCollection<IProbeSample> Samples => _samples.AsReadOnly();

        public int SampleCount => _samples.Count;

        /// <summary>
        /// The moment the take was created; the time threshold of a measurement counts from here.
        /// </summary>
        public DateTime TimeOfMeasurement { get; private set; }

        /// <summary>
        /// The ambient condition of the first sample that has one; null until such a sample is appended.
        /// </summary>
        public AmbientCondition? AmbientCondition { get; private set; }

        /// <summary>
        /// Set by <see cref="Finish"/>; a complete take gets no further samples from its measurement.
        /// </summary>
        public bool IsComplete { get; private set; }

        /// <summary>
        /// Set by <see cref="FlagByTolerance(double, double)"/>.
        /// </summary>
        public bool IsOutOfTolerance { get; private set; }

        /// <summary>
        /// The value compared with the measurement average by <see cref="FlagByTolerance(double, double)"/>; null means the take is never flagged.
        /// </summary>
        protected abstract double? ToleranceCheckValue { get; }

        public ProbeTakeBase()
        {
            TimeOfMeasurement = DateTime.Now;
        }

        public ProbeTakeBase( ProbeConfigurationBase configuration ) : this()
        {
            ConfigurationMetaData = configuration;
        }

        /// <summary>
        /// Adds a sample, keeps its ambient condition if the take has none yet and lets the derived take react.
        /// </summary>
        public void AppendSample( IProbeSample sample )
        {
            _samples.Add( sample );
            if( AmbientCondition == null && sample.HasAmbientCondition )
            {
                AmbientCondition = sample.AmbientCondition;
            }

            HandleSampleAppendedGeneric( sample );
        }

        /// <summary>
        /// Marks the take complete and lets the derived take compute its final values.
        /// </summary>
        public void Finish()
        {
            IsComplete = true;
            HandleTakeFinishedGeneric();
        }

        public void SetConfigurationMetaData( ProbeConfigurationBase metaData )
        {
            ConfigurationMetaData = metaData;
        }

        /// <summary>
        /// Flags the take when its <see cref="ToleranceCheckValue"/> lies more than <paramref name="tolerance"/> away from <paramref name="checkValue"/>,
        /// e.g. 48 against an average of 40 with tolerance 5. A take without a check value is never flagged.
        /// </summary>
        public void FlagByTolerance( double checkValue, double tolerance )
        {
            var value = ToleranceCheckValue;
            IsOutOfTolerance = value.HasValue && Math.Abs( value.Value - checkValue ) > tolerance;
        }

        /// <summary> A sample was appended to <see cref="Samples"/>. </summary>
        protected abstract void HandleSampleAppendedGeneric( IProbeSample sample );

        /// <summary> The take was finished. </summary>
        protected abstract void HandleTakeFinishedGeneric();
    }
}
