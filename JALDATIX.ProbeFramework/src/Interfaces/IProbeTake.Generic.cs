/*
 * Typed form of IProbeTake. It narrows Samples to TProbeSample and the configuration metadata to a
 * ProbeConfigurationBase subtype, hiding the base members with new, and adds AppendSample and
 * SetConfigurationMetaData overloads for those types.
 */
using System.Collections.ObjectModel;
using JALDATIX.ProbeFramework.Serializables.ProbeConfigurations;

namespace JALDATIX.ProbeFramework.Interfaces
{
    public interface IProbeTake<TProbeSample, TProbeConfiguration> : IProbeTake
        where TProbeSample : class, IProbeSample
        where TProbeConfiguration : ProbeConfigurationBase
    {
        #region Properties

        new TProbeConfiguration ConfigurationMetaData { get; }

        new ReadOnlyCollection<TProbeSample> Samples { get; }

        #endregion Properties

        #region Methods

        void AppendSample(TProbeSample sample);

        void SetConfigurationMetaData(TProbeConfiguration metaData);

        #endregion Methods
    }
}
