/*
 * Contract for one take: a read-only list of samples, the configuration metadata attached to it,
 * and flags for completeness and tolerance. Samples is a ReadOnlyCollection, so in this contract
 * samples are added only through AppendSample.
 */
using System.Collections.ObjectModel;
using JALDATIX.ProbeFramework.Serializables.ProbeConfigurations;
using JALDATIX.Standard.Serializables;
using JALDATIX;

namespace JALDATIX.ProbeFramework.Interfaces
{
    public interface IProbeTake : ITakeBase
    {
        #region Properties

        ProbeConfigurationBase ConfigurationMetaData { get; }

        ReadOnlyCollection<IProbeSample> Samples { get; }

        int SampleCount { get; }

        AmbientCondition? AmbientCondition { get; }

        bool IsComplete { get; }

        bool IsOutOfTolerance { get; }

        #endregion Properties

        #region Methods

        void AppendSample(IProbeSample sample);

        void Finish();

        void SetConfigurationMetaData(ProbeConfigurationBase metaData);

        void FlagByTolerance(double checkValue, double tolerance);

        #endregion Methods
    }
}
