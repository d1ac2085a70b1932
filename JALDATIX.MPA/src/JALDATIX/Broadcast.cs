/*
 * Event hub that probe pollers such as ProbeScanner call through the internal On... methods. Each
 * method raises its matching public event with this hub as sender, and the probe methods wrap
 * probe and value into event args. An event with no subscribers is skipped through the
 * null-conditional invoke. Send only writes a trace line.
 */
using System;
using System.Diagnostics;

namespace JALDATIX
{
    /// <summary>
    /// The event hub of one adapter: each On... method raises the event of its name.
    /// </summary>
    public class Broadcast
    {
        public event EventHandler<ProbeErrorEventArgs> ProbeError;
        public event EventHandler<SimpleProbeMeasureValueEventArgs> ProbeMeasurement;
        public event EventHandler<SimpleProbeMeasureValueEventArgs> ContinuousMeasurementEnded;
        public event EventHandler<CalibrationMeasurementEventArgs> CalibrationMeasurement;
        public event EventHandler<CalibrationResultEventArgs> CalibrationResult;
        public event EventHandler<SebumMeasurementEventArgs> SebumMeasurement;
        public event EventHandler<CutometerMeasurementEventArgs> CutoMeasurement;
        public event EventHandler<CutometerMiniMeasurementEventArgs> CutoMiniMeasurement;
        public event EventHandler<AirBoxMeasurementEventArgs> AirBoxMeasurement;
        public event EventHandler<MeibometerMeasurementEventArgs> MeibometerMeasurement;
        /// <summary>
        /// Raised only by OnCriticalError.
        /// </summary>
        public event EventHandler<CriticalDeviceMessageEventArgs> OnAllCriticalError;
        public event EventHandler<DeviceNotificationEventArgs> DeviceArrived;
        public event EventHandler<DeviceNotificationEventArgs> DeviceRemoved;

        /// <summary>
        /// Handlers run synchronously on the calling thread, which for ProbeScanner is the polling
        /// tick, so a slow handler delays the next poll.
        /// </summary>
        internal void OnProbeError(Probe probe, ProbeError error) => ProbeError?.Invoke(this, new ProbeErrorEventArgs(probe, error));

        internal void OnProbeMeasurement(Probe probe, ProbeMeasureValue value) => ProbeMeasurement?.Invoke(this, new SimpleProbeMeasureValueEventArgs(probe, value));

        /// <summary>
        /// ProbeScanner passes null as value here, so handlers must accept a null MeasureValue.
        /// </summary>
        internal void OnContinuousMeasurementEnded(Probe probe, ProbeMeasureValue value) => ContinuousMeasurementEnded?.Invoke(this, new SimpleProbeMeasureValueEventArgs(probe, value));

        /// <summary>
        /// These take ready-made args, so the caller fills in fields such as the sebum step and
        /// tick count.
        /// </summary>
        internal void OnCalibrationMeasurement(CalibrationMeasurementEventArgs e) => CalibrationMeasurement?.Invoke(this, e);

        internal void OnCalibrationResult(CalibrationResultEventArgs e) => CalibrationResult?.Invoke(this, e);

        internal void OnSebumMeasurement(SebumMeasurementEventArgs e) => SebumMeasurement?.Invoke(this, e);

        internal void OnCutoMiniMeasurement(CutometerMiniMeasurementEventArgs e) => CutoMiniMeasurement?.Invoke(this, e);

        internal void OnCutoMeasurement(CutometerMeasurementEventArgs e) => CutoMeasurement?.Invoke(this, e);

        internal void OnDeviceArrived(DeviceNotificationEventArgs e) => DeviceArrived?.Invoke(this, e);

        internal void OnDeviceRemoved(DeviceNotificationEventArgs e) => DeviceRemoved?.Invoke(this, e);

        /// <summary>
        /// A failure that stopped polling; its message names the adapter's port.
        /// </summary>
        internal void OnCriticalError(Exception ex) =>
            OnAllCriticalError?.Invoke(this, new CriticalDeviceMessageEventArgs(ex, (ex as DevicePollingStoppedException)?.IsDeviceAvailable ?? true));

        /// <summary> A trace line of the probe detection. </summary>
        internal void Send(string message) => Trace.WriteLine(message);
    }

    /// <summary>
    /// One probe with one reading, shared by ProbeMeasurement and ContinuousMeasurementEnded.
    /// </summary>
    public class SimpleProbeMeasureValueEventArgs : EventArgs
    {
        public Probe Probe { get; }
        public ProbeMeasureValue MeasureValue { get; }

        /// <summary>
        /// Internal, so only this assembly builds these args; outside code only reads them.
        /// </summary>
        internal SimpleProbeMeasureValueEventArgs(Probe probe, ProbeMeasureValue measureValue)
        {
            Probe = probe;
            MeasureValue = measureValue;
        }
    }

    /// <summary>
    /// OnCriticalError sets IsDeviceAvailable to true unless the exception is a
    /// DevicePollingStoppedException, which then supplies the value itself.
    /// </summary>
    public class CriticalDeviceMessageEventArgs : EventArgs
    {
        public Exception Ex { get; }
        public bool IsDeviceAvailable { get; }

        internal CriticalDeviceMessageEventArgs(Exception ex, bool isDeviceAvailable)
        {
            Ex = ex;
            IsDeviceAvailable = isDeviceAvailable;
        }
    }
}
