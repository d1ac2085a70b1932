/*
 * Drives the hardware layer's probe detector, poller and several probe drivers against simulated
 * ports. It also checks standalone helpers: the TMHex measure value copy, the CRC-16, the SPF mono
 * calibration CRC and state bits, and the TW24 sensor split. Most bus tests attach simulated
 * probes, let ProbeDetector.FindProbes address them through a Broadcast, run ProbeScanner.Do once
 * or twice, and then inspect the events raised on that Broadcast or the commands the bus recorded.
 * Two nested CKPort subclasses answer the SPF mono and TW24 commands with fixed replies built from
 * the command itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Hardware;
using Xunit;

namespace JALDATIX.Tests
{
    public class ProbeDriverTests
    {
        /// <summary>
        /// Bits set on a simulated probe's State byte; they can be combined, as the Cutometer test
        /// does.
        /// </summary>
        private const byte ReedswitchChanged = 0x02, MeasurementOK = 0x04, Error = 0x40;

        [Fact]
        public void DetectProbes_CreatesTheProbesOnTheBusWithTheirSerialNumbers()
        {
            var bus = new SimulatedBus();
            // Attach takes the type id, the raw value and the serial bytes; the probes start
            // without an address, so the detector addresses them in the order they were attached.
            bus.Attach(16, 600, 0x34, 0x12, 0x02, 0x01);
            bus.Attach(9, 2150, 0x78, 0x56, 0x04, 0x03);

            List<Probe> probes = new ProbeDetector(new Broadcast()).FindProbes(bus);

            // The serial bytes 0x34, 0x12, 0x02, 0x01 are expected back as "01021234", the four
            // bytes in reverse order as hex digits, and addresses run from 0xA1 in attach order.
            Assert.Collection(probes,
                p => { Assert.IsType<Corneometer>(p); Assert.Equal("01021234", p.SerialNumber); Assert.Equal(0xA1, p.Address); },
                p => { Assert.IsType<Thermometer>(p); Assert.Equal("03045678", p.SerialNumber); Assert.Equal(0xA2, p.Address); });
        }

        [Fact]
        public void DetectProbes_EndsWhenNoProbeAnswersTheScan()
        {
            // With no probe attached, the collision scan gets an all-zero reply, and the detector
            // is expected to stop with an empty list.
            Assert.Empty(new ProbeDetector(new Broadcast()).FindProbes(new SimulatedBus()));
        }

        [Fact]
        public void Poller_BroadcastsAMeasurementAndAProbeError()
        {
            var bus = new SimulatedBus();
            var corneometer = bus.Attach(16, 500, 1, 0, 0, 0);
            var thermometer = bus.Attach(9, 3000, 2, 0, 0, 0);
            var broadcast = new Broadcast();
            var probes = new ProbeDetector(broadcast).FindProbes(bus);
            var measured = new List<SimpleProbeMeasureValueEventArgs>();
            var errors = new List<ProbeErrorEventArgs>();
            broadcast.ProbeMeasurement += (s, e) => measured.Add(e);
            broadcast.ProbeError += (s, e) => errors.Add(e);
            // The corneometer reports a switch change and so a measurement; the thermometer
            // reports an error, whose code the scan reads with 0xB6.
            corneometer.State = ReedswitchChanged;
            thermometer.State = Error;
            thermometer.Error = 10;

            new ProbeScanner(bus, broadcast, probes, null).Do();

            var measurement = Assert.Single(measured);
            Assert.Same(probes[0], measurement.Probe);
            // Raw 500 on type 16 gives 49.5.
            Assert.Equal(49.5, measurement.MeasureValue.Value[0], 6);
            var error = Assert.Single(errors);
            Assert.Same(probes[1], error.Probe);
            Assert.Equal(10, error.Error.ErrorCode);
        }

        [Fact]
        public void Poller_EndsAStoppedContinuousMeasurement()
        {
            var bus = new SimulatedBus();
            bus.Attach(16, 100, 1, 0, 0, 0);
            var broadcast = new Broadcast();
            var probe = (Corneometer)new ProbeDetector(broadcast).FindProbes(bus).Single();
            var ended = new List<SimpleProbeMeasureValueEventArgs>();
            broadcast.ContinuousMeasurementEnded += (s, e) => ended.Add(e);
            var scanner = new ProbeScanner(bus, broadcast, new[] { probe }, null);
            probe.IsContinuousMeasurement = true;
            probe.StartMeasurement();

            // While the probe still measures, a scan raises no end event; only the scan after
            // StopMeasurement is expected to raise one.
            scanner.Do();
            Assert.Empty(ended);
            probe.StopMeasurement();
            scanner.Do();

            Assert.Same(probe, Assert.Single(ended).Probe);
        }

        [Fact]
        public void Poller_SendsTheFrictiometersMotorSpeed()
        {
            var bus = new SimulatedBus();
            // The probe is built directly rather than detected, so the simulated probe needs the
            // matching address set by hand for the 0xA1 selection to find it.
            bus.Attach(24, 0, 1, 0, 0, 0).Address = 0xA1;
            var probe = new Frictiometer(bus, 24, "FR 700", "00000001", "1.2", 0xA1);
            probe.SetSpeed(120);

            new ProbeScanner(bus, new Broadcast(), new[] { probe }, null).Do();

            Assert.Contains(bus.Commands, c => c.SequenceEqual(new byte[] { 0xB2, 120 }));
            // The scan is expected to send the speed as 0xB2 followed by the value, and then to
            // clear the pending flag.
            Assert.False(probe.SetSpeedPending);
        }

        [Fact]
        public void Poller_StartsTheCutometersAutoModeWithTheConfiguredSettings()
        {
            var bus = new SimulatedBus();
            var head = bus.Attach(0, 1500, 1, 0, 0, 0);
            // The head reports both the switch-change and measurement-OK bits, the state under
            // which the test expects the auto mode to start.
            head.Address = 0xA1;
            head.State = ReedswitchChanged | MeasurementOK;
            bus.Attach(0, 0, 2, 0, 0, 0).Address = 0xA2;
            var cutometer = new Cutometer(bus, 0, "Cutometer", "00000001", "1.2", 0xA1);
            var airControl = new AirControl(bus, 0, "Air control", "00000002", "1.2", 0xA2);
            // These settings sit on AirBoxCmd itself, not on an instance, so they stay set for
            // later code in the same process. Worked through: OnTime 2000 ms is 200 units of 10
            // ms, giving bytes 200, 0, and OffTime 1000 ms gives 100, 0.
            AirBoxCmd.AutoMode = CutometerAutoMode.M3_MiddleDown;
            AirBoxCmd.Repetition = 2;
            AirBoxCmd.Pressure = 200;
            AirBoxCmd.OnTime = 2000;
            AirBoxCmd.OffTime = 1000;

            // The simulated bus streams no data blocks, so the measurement stops at its first
            // read of the port.
            Assert.ThrowsAny<InvalidOperationException>(() => new ProbeScanner(bus, new Broadcast(), new Probe[] { cutometer, airControl }, null).Do());

            // Mode, repetitions, pressure / 2, then the times in 10 ms, low byte first.
            Assert.Contains(bus.Commands, c => c.SequenceEqual(new byte[] { 0xB2, 3, 2, 100, 200, 0, 100, 0 }));
        }

        [Fact]
        public void ProbeMeasureValueTMHex_CopyKeepsTheTemperatureAndHumidityGrids()
        {
            var T = new double[5, 6];
            var rH = new double[5, 6];
            for (int row = 0; row < 5; row++)
                for (int col = 0; col < 6; col++)
                {
                    // Every cell gets its own value, so a copy that swapped rows and columns or
                    // mixed up the two grids would fail the comparison.
                    T[row, col] = 30 + row + 0.1 * col;
                    rH[row, col] = 40 + row + 0.1 * col;
                }

            var copy = new ProbeMeasureValueTMHex(new ProbeMeasureValueTMHex(new ProbeState(0), 5, 6, T, rH, newTEWL: 12));

            // Cast<double> walks a rectangular array row by row, so the grids are compared cell
            // for cell.
            Assert.Equal(T.Cast<double>(), copy.GetT_2DArray().Cast<double>());
            Assert.Equal(rH.Cast<double>(), copy.GetrH_2DArray().Cast<double>());
            Assert.Equal(12, copy.TEWL);
        }

        [Fact]
        public void Crc16_OfAKnownVector()
        {
            // CRC-16 with the reflected polynomial 0xA001 and start 0 (CRC-16/ARC) of "123456789".
            Assert.Equal(0xBB3D, Crc16Calculator.ComputeCrc16(System.Text.Encoding.ASCII.GetBytes("123456789")));
        }

        [Fact]
        public void SPFMonoCalibrationData_PassesItsOwnCRCCheckAfterUpdate()
        {
            var cal = new SPFMonoCalibrationData { DarkOffset = 65, LEDWavelength = 311.5f };

            cal.UpdateCRC();

            Assert.Null(Record.Exception(() => cal.CheckCRC()));
        }

        [Fact]
        public void SPFMonoUArtState_TakesOnlyBitsOneToSixAsErrors()
        {
            // Values 1 and 128 lie outside bits one to six, and 2 and 64 are the two ends of that
            // range.
            Assert.False(((SPFMonoUArtState)1).isError);
            Assert.True(((SPFMonoUArtState)2).isError);
            Assert.True(((SPFMonoUArtState)64).isError);
            Assert.False(((SPFMonoUArtState)128).isError);
        }

        [Fact]
        public void SPFMonoSilicannCommand_WithAReplyTooShortForItsCRC_ReportsNoResponse()
        {
            // The echoed reply from SilicannBus is expected to be too short for its CRC, which the
            // driver reports as an SPFMonoException.
            var probe = new SilicannProbe(new SilicannBus());

            // The module is given 10 s before the command is sent.
            Assert.Throws<SPFMonoException>(() => probe.DoSilicannCmd(new byte[] { 0xB5, 0x11, 0x21, 0x29, 0x43 }));
        }

        [Fact]
        public void TewameterProbe_KeepsEachSensorsTEWLTemperatureAndHumidityTogether()
        {
            var probe = new TewameterProbe(new TewameterBus(), 61, "TW24", "0001", "1.0", 0xA1);

            var sensors = TewameterProbe.ProbeMeasureValueToSensorMeasurement(probe.ReadMeasureValue().Value);

            Assert.Equal(24, sensors.Count);
            // Every value of one sensor is the same on the bus, so TEWL equalling T1 and rH2 shows
            // that no value was taken from another sensor.
            Assert.All(sensors, s => { Assert.Equal(s.TEWL, s.T1); Assert.Equal(s.TEWL, s.rH2); });
        }

        private class SilicannProbe : SPFMonoBase
        {
            public SilicannProbe(CKPort port) : base(port, 0, "SPF mono", "00000001", "1.0", 0xA1)
            {
            }
        }

        /// <summary>
        /// Echoes each command with a state of 0 and a parameter length of 3.
        /// </summary>
        private class SilicannBus : CKPort
        {
            public SilicannBus() : base("simulated")
            {
            }

            public override byte[] DoCommandWithTimeOut(int expectedReadBytesCount, int timeOut_ms, params byte[] cmd)
            {
                // expectedReadBytesCount must be at least the command length, or CopyTo throws;
                // the last byte, read as the parameter length, is always 3.
                var reply = new byte[expectedReadBytesCount];
                cmd.CopyTo(reply, 0);
                reply[expectedReadBytesCount - 1] = 3;
                return reply;
            }

            public override byte[] DoCommand(int expectedReadBytesCount, params byte[] cmd) => DoCommandWithTimeOut(expectedReadBytesCount, 2000, cmd);
        }

        /// <summary>
        /// Answers the TW24's two measure commands in the probe's order: every value of the i-th
        /// sensor sent is (i + 1) / 100.
        /// </summary>
        private class TewameterBus : CKPort
        {
            public TewameterBus() : base("simulated")
            {
            }

            public override byte[] DoCommandWithTimeOut(int expectedReadBytesCount, int timeOut_ms, params byte[] cmd)
            {
                var reply = new byte[expectedReadBytesCount];
                // Only the command byte is echoed; apart from the values filled below, replies are
                // all zero.
                reply[0] = cmd[0];
                // The single-byte 0xB1 fills 24 values at reply[2 + 2i], so that reply needs at
                // least 49 bytes. The longer 0xB1 fills 48 entries at 3 + 4i and 5 + 4i, repeating
                // sensors 1 to 24, and needs at least 194 bytes.
                if (cmd[0] == 0xB1 && cmd.Length == 1)
                    for (int i = 0; i < 24; i++) reply[2 + 2 * i] = (byte)(i + 1);
                else if (cmd[0] == 0xB1)
                    for (int i = 0; i < 48; i++) reply[3 + 4 * i] = reply[5 + 4 * i] = (byte)(i % 24 + 1);
                return reply;
            }

            public override byte[] DoCommand(int expectedReadBytesCount, params byte[] cmd) => DoCommandWithTimeOut(expectedReadBytesCount, 2000, cmd);
        }
    }
}
