/*
 * Contract for one detected probe. It covers identity and firmware details, service and
 * check-calibration records, the measuring state and factories for measurements. Besides
 * CreateMeasurement, there are single and continuous variants, each with a Create form and a Try
 * form, and each with and without an explicit IProbeConfiguration.
 */
using System;
using JALDATIX.ProbeFramework.Definitions.Enums;
using JALDATIX.ProbeFramework.Serializables.ProbeMeasurements;
using JALDATIX;

namespace JALDATIX.ProbeFramework.Interfaces
{
    public interface IProbeWrapper
    {
        #region Events

        /// <summary>
        /// IsMeasuring is read-only in this contract; StartMeasurement and StopMeasurement are the
        /// declared operations around measuring.
        /// </summary>
        event EventHandler IsMeasuringChanged;

        #endregion Events

        #region Properties

        ProbeModel ProbeModel { get; }

        MPA ParentMPA { get; }

        Probe WrappedProbe { get; }

        string Name { get; }

        string CodeName { get; }

        string VariantName { get; }

        string FullName { get; }

        /// <summary>
        /// CustomName, LastCheckCalDate, LastServicingDate and the two check-calibration flags are
        /// the settable properties; identity and firmware fields are read-only.
        /// </summary>
        string CustomName { get; set; }

        string SerialNumber { get; }

        string FirmwareVersion { get; }

        string FirmwareSubVersion { get; }

        string FirmwareFullVersion { get; }

        DateTime? LastCheckCalDate { get; set; }

        DateTime? LastServicingDate { get; set; }

        bool IsLastCheckCalSuccessful { get; set; }

        bool IsFirstCheckCalPerformed { get; set; }

        bool IsMeasuring { get; }

        ProbeMeasurementMode CurrentMeasurementMode { get; set; }

        IProbeConfiguration CurrentConfiguration { get; }

        #endregion Properties

        #region Methods

        void StartMeasurement();

        void StopMeasurement();

        IProbeMeasurement CreateMeasurement();

        IProbeMeasurement CreateMeasurement(IProbeConfiguration configuration);

        SingleProbeMeasurementBase CreateSingleMeasurement();

        SingleProbeMeasurementBase CreateSingleMeasurement(IProbeConfiguration configuration);

        /// <summary>
        /// Follows the Try pattern: a bool result, with the measurement delivered in the out
        /// parameter.
        /// </summary>
        bool TryCreateSingleMeasurement(out SingleProbeMeasurementBase measurement);

        bool TryCreateSingleMeasurement(IProbeConfiguration configuration, out SingleProbeMeasurementBase measurement);

        ContinuousProbeMeasurementBase CreateContinuousMeasurement();

        ContinuousProbeMeasurementBase CreateContinuousMeasurement(IProbeConfiguration configuration);

        bool TryCreateContinuousMeasurement(out ContinuousProbeMeasurementBase measurement);

        bool TryCreateContinuousMeasurement(IProbeConfiguration configuration, out ContinuousProbeMeasurementBase measurement);

        #endregion Methods
    }
}
