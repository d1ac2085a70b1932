/*
 * View-model contract for one probe. It mirrors most IProbeWrapper identity and firmware
 * properties and adds UI state such as connection, check-calibration and calibration availability.
 * Unlike IProbeWrapper, LastServicingDate is read-only here and IsConnected is settable.
 */
using System;
using JALDATIX.ProbeFramework.Definitions.Enums;
using JALDATIX.ProbeFramework.Interfaces.EventArgs;
using JALDATIX.ProbeFramework.Serializables.ProbeMeasurements;
using JALDATIX;

namespace JALDATIX.ProbeFramework.Interfaces
{
    public interface IProbeWrapperViewModel
    {
        #region Properties

        ProbeModel ProbeModel { get; }

        Probe Probe { get; }

        IProbeWrapper ProbeWrapper { get; }

        MPA ParentMPA { get; }

        Broadcast MpaBroadcast { get; }

        string Name { get; }

        string CodeName { get; }

        string VariantName { get; }

        string FullName { get; }

        string CustomName { get; set; }

        string SerialNumber { get; }

        string FirmwareVersion { get; }

        string FirmwareSubVersion { get; }

        string FirmwareFullVersion { get; }

        DateTime? LastServicingDate { get; }

        DateTime? LastCheckCalDate { get; set; }

        bool IsLastCheckCalSuccessful { get; set; }

        bool IsConnected { get; set; }

        bool IsCheckCalAvailable { get; }

        bool IsCalibrationAvailable { get;}

        bool IsCalibrationCritical { get;}

        bool IsStatusInformationVisible { get; }

        bool IsMeasuring { get; }

        ProbeMeasurementMode CurrentMeasurementMode { get; set; }

        IProbeConfiguration DefaultMeasurementConfiguration { get; }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Returns void, unlike IProbeWrapper.CreateMeasurement, so the created measurement is not
        /// handed back to the caller.
        /// </summary>
        void CreateMeasurement();

        void CreateMeasurement(IProbeConfiguration configuration);

        #endregion Methods
    }
}
