using System;

namespace JALDATIX
{
    public interface ISimpleProbe
    {
        /// <summary>
        /// Get the Probe object.
        /// </summary>
        Probe Probe { get; }

        /// <summary>
        /// Continuous and single measurement are exposed separately; only the continuous flag can
        /// be set.
        /// </summary>
        bool IsContinuousMeasurement { get; set; }

        bool IsSingleMeasurement { get; }

        /// <summary>
        /// Contains the bool Information, if the Probe have started a Measurement.
        /// </summary>
        bool MeasurementStarted { get; }

        /// <summary>
        /// Remembers the last State of MeasurementStarted
        /// </summary>
        bool LastMeasurementStarted { get; set; }

        /// <summary>
        /// Kept alongside LastMeasurementStarted so a change of the reed switch state can be told
        /// from a steady one.
        /// </summary>
        bool LastReedswitchStateActive { get; set; }

        /// <summary>
        /// Represents the timestamp of the last measurement.
        /// </summary>
        DateTime? TimeStampBeforeLastMeasurement { get; set; }

        /// <summary>
        /// Represents the min time interval between each measurement.
        /// </summary>
        TimeSpan MeasurementMinInterval { get; set; }

        /// <summary>
        /// Settable independently of IsContinuousMeasurement; nothing here ties the two together.
        /// </summary>
        bool IsContinuousRapidMode { get; set; }

        /// <summary>
        /// Represents the time a Sensor needs to judge if the relative distance value is stable.
        /// </summary>
        int MeasurementResponseTimeMilliseconds { get; set; }

        /// <summary>
        /// Marks a calibration write still to be sent, to be cleared once WriteCalibrationOffset
        /// has run.
        /// </summary>
        bool WriteCalibrationDataPending { get; set; }

        /// <summary>
        /// TriggerMode of the Probe
        /// </summary>
        TriggerMode UsedTriggerMode { get; }

        /// <summary>
        /// sends the Message to start Measurement
        /// </summary>
        void StartMeasurement();

        /// <summary>
        /// sends the Message to stop Measurement
        /// </summary>
        void StopMeasurement();

        /// <summary>
        /// Selects the Probe
        /// </summary>
        ProbeState SelectProbe();

        /// <summary>
        /// Request the Error of the Probe
        /// </summary>
        ProbeError ReadError();

        /// <summary>
        /// Request the State of the Probe
        /// </summary>
        ProbeState ReadState();

        /// <summary>
        /// Request the Measurementvalue of the probe
        /// </summary>
        ProbeMeasureValue ReadMeasureValue();

        /// <summary>
        /// Sends the Message to Write the Calibration Offset
        /// </summary>
        ProbeState WriteCalibrationOffset();
    }
}
