using JALDATIX.ProbeFramework.Interfaces;
using JALDATIX.ProbeFramework.Serializables.ProbeConfigurations;
using JALDATIX.ProbeFramework.Serializables.ProbeTakes.Container;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace JALDATIX.ProbeFramework.Serializables.ProbeTakes
{
    ///<inheritdoc cref="ContinuousProbeTakeBase"/>
    [Serializable]
    public abstract class ContinuousProbeTakeBase<TProbeSample, TProbeConfiguration> : ContinuousProbeTakeBase, IProbeTake<TProbeSample, TProbeConfiguration>
        where TProbeSample : class, IProbeSample
        where TProbeConfiguration : ProbeConfigurationBase
    {
        /// <summary>
        /// The <see cref="TProbeConfiguration"/> of this <see cref="ContinuousProbeTakeBase{TProbeSample,TProbeConfiguration}"/>.
        /// </summary>
        public new TProbeConfiguration ConfigurationMetaData => (TProbeConfiguration)base.ConfigurationMetaData;

        /// <summary>
        /// All <see cref="ProbeTakeBase.Samples"/> as <see cref="TProbeSample"/>. One <see cref="TProbeSample"/> represents one measurement value of a <see cref="IProbe"/>.
        /// </summary>
        public new ReadOnlyCollection<TProbeSample> Samples => base.Samples.Cast<TProbeSample>().ToList().AsReadOnly();


        /// <summary> Creates a new <see cref="ContinuousProbeTakeBase{TProbeSample,TProbeConfiguration}"/>. </summary>
        /// <remarks> Serialization Constructor. </remarks>
        public ContinuousProbeTakeBase()
        {
            // This is a virtual call made during construction. The override runs before the
            // derived constructor body, so it must not rely on fields that body sets.
            ContinuousMeasurements = CreateContinuousMeasurementValueContainers();
            // Read during construction as well, so the override must not depend on derived
            // constructor state.
            if( IncludesNonDefaultStatistics )
            {
                // NonDefaultStatistics stays null when IncludesNonDefaultStatistics is false, and
                // readers must allow for that.
                NonDefaultStatistics = new List<SingleValueContainer>() { };
            }
            MeasurementDuration = System.TimeSpan.FromSeconds( 0 );
        }

        /// <summary> Creates a new <see cref="ContinuousProbeTakeBase{TProbeSample,TProbeConfiguration}"/>. </summary>
        /// <param name="configuration">The initial <typeparamref name="TProbeConfiguration"/> meta data of the take.</param>
        public ContinuousProbeTakeBase( ProbeConfigurationBase configuration ) : base( configuration )
        {
            // Same setup as the serialization constructor; keep the two in step.
            ContinuousMeasurements = CreateContinuousMeasurementValueContainers();
            if( IncludesNonDefaultStatistics )
            {
                NonDefaultStatistics = new List<SingleValueContainer>() { };
            }
            MeasurementDuration = System.TimeSpan.FromSeconds( 0 );
        }

        /// <summary>
        /// Creates all <see cref="ContinuousValueContainer"/> that are stored in <see cref="ContinuousMeasurements"/>. <br/>
        /// Each value of an <see cref="IProbeSample"/> is stored by a <see cref="ContinuousValueContainer"/> within a <see cref="List{ContinuousValueContainer}"/>.
        /// Each value has its own <see cref="ContinuousValueContainer"/>, thus multiple lists are used.
        /// </summary>
        protected abstract List<ContinuousValueContainer> CreateContinuousMeasurementValueContainers();

        /// <summary>
        /// Calculates the <see cref="NonDefaultStatistics"/> every time a sample is appended by <see cref="IProbeTake"/>.
        /// </summary>
        protected abstract void CalculateNonDefaultStatisticsOnSampleAppended();

        /// <summary>
        /// Calculates the <see cref="NonDefaultStatistics"/> when a measurement of <see cref="IProbe"/> ends.
        /// </summary>
        protected abstract void CalculateNonDefaultStatisticsOnMeasurementEnded();

        /// <summary> Resets all <see cref="NonDefaultStatistics"/>.</summary>
        protected abstract void ResetNonDefaultStatistics();

        /// <summary>
        /// Add a new sample to the <see cref="ProbeTakeBase"/>.
        /// </summary>
        /// <param name="sample">The sample that has to be added.</param>
        public void AppendSample( TProbeSample sample )
        {
            // Typed entry point; the sample is passed to the base unchanged.
            base.AppendSample( sample );
        }

        /// <inheritdoc />
        protected override void HandleSampleAppendedGeneric( IProbeSample sample )
        {
            // The base handler runs first. The 'as' cast gives null for a sample of another type,
            // and the typed handler then receives null.
            base.HandleSampleAppendedGeneric( sample );
            HandleSampleAppended( sample as TProbeSample );
        }

        /// <inheritdoc />
        protected override void HandleTakeFinishedGeneric()
        {
            HandleTakeFinished();
        }

        /// <summary>
        /// A new <see cref="ProbeSample"/> was added. Updates the <see cref="ContinuousMeasurements"/> list,
        /// the <see cref="MeasurementDuration"/> and the <see cref="NonDefaultStatistics"/>.
        /// </summary>
        /// <param name="sample">The <see cref="ProbeSample"/> that was logged.</param>
        protected virtual void HandleSampleAppended( TProbeSample sample )
        {
            // Samples builds a new list on every access, so each use here walks all samples.
            if( Samples.Count == 1 )
            {
                // The start is the TimeOfMeasurement of the first sample, so the duration is
                // measured on the same clock as the sample timestamps.
                _startTime = Samples.First().TimeOfMeasurement;
            }

            // The duration is updated first, so statistics recalculated next see the current
            // value.
            UpdateMeasurementDuration();
            RecalculateMeasurement();
        }

        /// <summary>
        /// The measurement ended. Calculate the <see cref="NonDefaultStatistics"/>.
        /// </summary>
        protected virtual void HandleTakeFinished()
        {
            // Without non-default statistics the list is null and nothing is touched. With no
            // samples the statistics are reset, so the calculation never runs on an empty take.
            if( IncludesNonDefaultStatistics )
            {
                if( Samples.Any() )
                {
                    CalculateNonDefaultStatisticsOnMeasurementEnded();
                }
                else
                {
                    ResetNonDefaultStatistics();
                }
            }
        }

        private void UpdateMeasurementDuration()
        {
            if( Samples.Any() )
            {
                // Last sample time minus _startTime; this can be negative if that sample is
                // stamped before the first sample.
                MeasurementDuration = Samples.Last().TimeOfMeasurement - _startTime;
            }
            else
            {
                // An empty take always reports a duration of zero.
                MeasurementDuration = System.TimeSpan.FromSeconds( 0 );
            }
        }

        /// <summary>
        /// Recalculates the measurement values.
        /// </summary>
        public void RecalculateMeasurement()
        {
            // Public so callers can rebuild after samples change. The containers are refreshed
            // before the statistics, so statistics can read them.
            UpdateContinuousMeasurements();
            if( IncludesNonDefaultStatistics )
            {
                if( Samples.Any() )
                {
                    // Runs only when samples exist; with none the statistics are reset instead.
                    CalculateNonDefaultStatisticsOnSampleAppended();
                }
                else
                {
                    ResetNonDefaultStatistics();
                }
            }
        }

        /// <summary>
        /// Sets the <see cref="ProbeConfigurationBase"/> meta data of this take. This should be the same <see cref="ProbeConfigurationBase"/> that is stored in <see cref="IProbe"/> from which this take is created.
        /// </summary>
        /// <param name="metaData">The meta data that was fetched from the <see cref="IProbe"/> that passed this <see cref="IProbeTake"/>.</param>
        public void SetConfigurationMetaData( TProbeConfiguration metaData )
        {
            // Typed overload that passes the configuration to the base unchanged.
            base.SetConfigurationMetaData( metaData );
        }
        /// <summary>
        /// Does nothing by default, so ContinuousMeasurements keep their initial state unless a
        /// subclass overrides this.
        /// </summary>
        protected virtual void UpdateContinuousMeasurements()
        {
            // Should be overridden by derived classes
        }
    }
}
