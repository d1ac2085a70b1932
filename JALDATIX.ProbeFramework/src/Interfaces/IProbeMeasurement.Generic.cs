/*
 * Strongly typed form of IProbeMeasurement. The type parameters fix the wrapper, event data,
 * sample, take and configuration types, and the members declared with new hide the base members of
 * the same names with these narrower types. AppendSampleToCurrentTake is the only member added
 * here, and it takes the event data alongside the sample.
 */
using System.Collections.ObjectModel;
using JALDATIX.ProbeFramework.Interfaces.EventArgs;

namespace JALDATIX.ProbeFramework.Interfaces
{
    /// <summary>
    /// Each constraint ties a type parameter to the base interface whose members it narrows; for
    /// example, TProbeTake is bound to IProbeTake for Takes and CurrentTake.
    /// </summary>
    public interface IProbeMeasurement<TProbeWrapper, TProbeMeasurementEventArgs, TProbeSample, TProbeTake, TMeasurementConfiguration> : IProbeMeasurement
        where TProbeWrapper : class, IProbeWrapper
        where TProbeMeasurementEventArgs : class, IProbeMeasurementEventArgs
        where TProbeSample : class, IProbeSample
        where TProbeTake : class, IProbeTake
        where TMeasurementConfiguration : class, IProbeConfiguration
    {
        #region Properties
        
        new TMeasurementConfiguration MeasurementConfiguration { get; }

        new TProbeWrapper ProbeWrapper { get; }
        
        new ReadOnlyCollection<TProbeTake> Takes { get; }

        new TProbeTake CurrentTake { get; }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Add sample to current take.
        /// </summary>
        void AppendSampleToCurrentTake(TProbeSample sample, TProbeMeasurementEventArgs args);
        
        #endregion Methods
    }
}
