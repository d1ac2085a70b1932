using JALDATIX.ProbeFramework.Interfaces;
using JALDATIX.ProbeFramework.Serializables.ProbeConfigurations;
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace JALDATIX.ProbeFramework.Serializables.ProbeTakes
{
    ///<inheritdoc cref="SingleProbeTakeBase"/>
    [Serializable]
    public abstract class SingleProbeTakeBase<TProbeSample, TProbeConfiguration> : SingleProbeTakeBase, IProbeTake<TProbeSample, TProbeConfiguration>
        where TProbeSample : class, IProbeSample
        where TProbeConfiguration : ProbeConfigurationBase
    {
        /// <summary>
        /// The <typeparamref name="TProbeConfiguration"/> of this take.
        /// </summary>
        public new TProbeConfiguration ConfigurationMetaData => (TProbeConfiguration)base.ConfigurationMetaData;

        /// <summary>
        /// All <see cref="ProbeTakeBase.Samples"/> as <typeparamref name="TProbeSample"/>.
        /// </summary>
        public new ReadOnlyCollection<TProbeSample> Samples => base.Samples.Cast<TProbeSample>().ToList().AsReadOnly();

        /// <summary> Serialization Constructor. </summary>
        public SingleProbeTakeBase()
        {
        }

        public SingleProbeTakeBase( TProbeConfiguration configuration ) : base( configuration )
        {
        }

        /// <summary> Creates the take holding <paramref name="sample"/>. </summary>
        public SingleProbeTakeBase( TProbeConfiguration configuration, TProbeSample sample ) : base( configuration )
        {
            AppendSample( sample );
        }

        public void AppendSample( TProbeSample sample )
        {
            base.AppendSample( sample );
        }

        public void SetConfigurationMetaData( TProbeConfiguration metaData )
        {
            base.SetConfigurationMetaData( metaData );
        }

        /// <summary>
        /// A new <typeparamref name="TProbeSample"/> was added; the take takes its values from it.
        /// </summary>
        protected abstract void HandleSampleAppended( TProbeSample sample );

        /// <inheritdoc />
        protected override void HandleSampleAppendedGeneric( IProbeSample sample )
        {
            HandleSampleAppended( sample as TProbeSample );
        }

        /// <inheritdoc />
        protected override void HandleTakeFinishedGeneric()
        {
            // Nothing
        }
    }
}
