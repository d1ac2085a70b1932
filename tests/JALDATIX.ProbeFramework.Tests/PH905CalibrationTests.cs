/*
 * Runs the two-buffer pH calibration through a PH905Wrapper on a simulated bus whose 0xB2
 * calibration writes are captured and answered with a fixed offset and gain. For each buffer the
 * test samples once, stops, hands the buffer pH to the wrapper and scans again. It then checks the
 * readings, the written commands, the two calibration events and that no write is left pending.
 */
using System.Collections.Generic;
using System.Linq;
using Hardware;
using JALDATIX.Tests;
using JALDATIX.ProbeFramework.Definitions.Enums;
using JALDATIX.ProbeFramework.Definitions.EventArgs.ProbeCalibrationEventArgs;
using JALDATIX.ProbeFramework.Serializables.ProbeWrapper;
using Xunit;

namespace JALDATIX.ProbeFramework.Tests
{
    public class PH905CalibrationTests
    {
        /// <summary> The bus, plus the pH probe's calibration write 0xB2: it keeps each write and answers offset and gain in tenths. </summary>
        private class CalibratingBus : SimulatedBus
        {
            public readonly List<byte[]> Writes = new List<byte[]>();

            public override byte[] DoCommandWithTimeOut(int expectedReadBytesCount, int timeOut_ms, params byte[] cmd)
            {
                // Every other command goes to SimulatedBus, so detection, state and measurement
                // still work.
                if (cmd[0] != 0xB2)
                    return base.DoCommandWithTimeOut(expectedReadBytesCount, timeOut_ms, cmd);
                Writes.Add(cmd);
                // Read low byte first, 120, 0 gives 120 tenths, the 12.0 offset, and 0x47, 0x02
                // gives 583 tenths, the 58.3 gain expected below.
                return new byte[] { 0xB2, 0, 0, 0, 120, 0, 0x47, 0x02 };
            }
        }

        [Fact]
        public void TwoBufferReadings_WriteTheBuffersAndGiveTheCalibrationResult()
        {
            var bus = new CalibratingBus();
            var simulated = bus.Attach(3, 0, 5, 0, 0, 0);
            var broadcast = new Broadcast();
            var phmeter = (Phmeter)new ProbeDetector(broadcast).FindProbes(bus).Single();
            var wrapper = new PH905Wrapper(phmeter, ProbeType.Scientific, new JALDATIX.MPA("simulated", broadcast));
            wrapper.CurrentMeasurementMode = ProbeMeasurementMode.Sample;
            var readings = new List<double>();
            var results = new List<PH905CalibrationEventArgs>();
            wrapper.MeasurementEvent += (s, e) => readings.Add(e.MeasuredSample.PHValue);
            wrapper.CalibrationEvent += (s, e) => results.Add(e);
            var scanner = new ProbeScanner(bus, broadcast, new[] { phmeter }, null);

            // As the wizard does per buffer: sample in the buffer, stop, hand the buffer pH to the probe.
            foreach (var (raw, buffer) in new[] { ((short)401, 4.01), ((short)700, 7.00) })
            {
                simulated.Raw = raw;
                // Setting the switch-change bit lets the scan that follows produce this buffer's
                // reading.
                simulated.State = 0x02;
                wrapper.StartMeasurement();
                scanner.Do();
                wrapper.StopMeasurement();
                // Clearing the state before the second scan keeps that scan from taking another
                // reading; the test expects exactly one reading per buffer.
                simulated.State = 0;
                wrapper.WriteCheckCalDataToProbe(buffer);
                scanner.Do();
            }

            // Raw 401 and 700 are expected to read as pH 4.01 and 7.00.
            Assert.Equal(new[] { 4.01, 7.00 }, readings);
            Assert.Equal(new[] { new byte[] { 0xB2, 0x90, 0x01 }, new byte[] { 0xB2, 0xBC, 0x02 } }, bus.Writes);
            Assert.Equal(2, results.Count);
            Assert.Equal(SimpleProbeCalibrationEventType.CalibrationEnded, results[1].CalibrationEventType);
            Assert.Equal(12.0, results[1].Offset, 6);
            Assert.Equal(58.3, results[1].Gain, 6);
            Assert.False(phmeter.WriteCalibrationDataPending);
        }
    }
}
