/*
 * Drives an SPF mono probe over its port by sending byte commands and decoding the probe state and
 * values from fixed reply positions. There are two command styles. Short commands carry their
 * state byte at a known index. Silicann commands go through DoSilicannCmd, which waits, appends a
 * CRC16, checks the echoed request and then reads the state.
 * HandleProbeInitializationAndCalibration runs InitProbe and then ReadCalibration to load the LED
 * wavelength and FWHM, which stay NaN when that read fails with an SPFMonoException. Writing
 * calibration or entering dose calibration first switches the probe into calibration mode through
 * SetCalibrationMode.
 */
using System;
using System.Linq;
using Hardware;

namespace JALDATIX
{
    /// <summary>
    /// Base class for all SPF mono probes
    /// </summary>
    public abstract class SPFMonoBase :
        GenericSimpleProbe, ISimpleProbe
    {
        /// <summary>
        /// Both LED values stay NaN until HandleProbeInitializationAndCalibration reads them from
        /// the probe's calibration data, and they are reset to NaN if that read fails.
        /// </summary>
        public double LEDWavelength { get; protected set; } = double.NaN;
        public double LEDFWHM { get; private set; } = double.NaN; // Full Width Half Maximum


        /// <summary>
        /// Private event; GetMeasurementEventHandlers returns its current delegate, which is null
        /// while no handler is attached.
        /// </summary>
        private event EventHandler<double> OnMeasurementEventHandler;

        private TopiPenStatus _TopiPenStatus;
        private TopiPenType _TopiPenType;
        private bool _IsConnected;

        /// <summary>
        /// Gets the event handler for measurement recorded
        /// </summary>
        public EventHandler<double> GetMeasurementEventHandlers()
        {
            return OnMeasurementEventHandler;
        }

        /// <summary>
        /// Gets the topi pen status
        /// </summary>
        public TopiPenStatus TopiPenStatus
        {
            get => _TopiPenStatus;
            private set => _TopiPenStatus = value;
        }
        
        /// <summary>
        /// Sets the topi pen status
        /// </summary>
        protected void SetTopiPenStatus(TopiPenStatus topiPenStatus)
        {
            // The property's setter is private, so derived probes change the status only through
            // this method while outside callers can only read it.
            TopiPenStatus = topiPenStatus;
        }

        /// <summary>
        /// Returns the topi pen status
        /// </summary>
        protected TopiPenStatus GetTopiPenStatus()
        {
            return TopiPenStatus;
        }

        /// <summary>
        /// Gets the TEWA topi pen type
        /// </summary>
        public TopiPenType TopiPenType
        {
            get => _TopiPenType;
            protected set => _TopiPenType = value;
        }

        public bool IsConnected
        {
            get => _IsConnected;
            protected set => _IsConnected = value;
        }

        protected SPFMonoBase(CKPort port, int typeId, string name, string sn, string version, byte address)
         : base(port, typeId, name, sn, version, address)
        {
            // Marks the probe as not measuring continuously for the inherited probe logic.
            IsContinuousMeasurement = false;
        }

        /// <summary>
        /// Needs a working port; SPFMonoProbe calls it from its constructor, so constructing one
        /// talks to the hardware.
        /// </summary>
        public void HandleProbeInitializationAndCalibration()
        {
            // An init error only triggers ReadError; the method does not stop and still tries to
            // read the calibration.
            if (InitProbe().isError)
            {
                ReadError();
            }

            try
            {
                // Only the LED wavelength and FWHM are taken from the calibration data. An
                // SPFMonoException from the read resets both to NaN instead of propagating.
                var cal = ReadCalibration();
                LEDWavelength = cal.LEDWavelength;
                LEDFWHM = cal.LEDFWHM;
            }
            catch (SPFMonoException)
            {
                LEDWavelength = double.NaN;
                LEDFWHM = double.NaN;
            }
        }

        /// <summary>
        /// Gets full version.
        /// Throws exception if an error occurs during communication.
        /// </summary>
        /// <returns>byte: SPFMono_Version_Major_Optics + SPFMono_Version_Minor_Optics + SPFMono_Version_Major_Electronics +  SPFMono_Version_Minor_Electronics</returns>
        public byte[] GetFullVersion()
        {
            var rv = new byte[4];

            // optical package
            rv[0] = Convert.ToByte(this.Version.Substring(0, 1));
            // Characters 0 and 2 of Version are parsed as decimal numbers, so "2.5" yields 2 and
            // 5. This expects a single-digit major and minor separated by one character.
            rv[1] = Convert.ToByte(this.Version.Substring(2, 1));

            // electrionics package
            byte[] cmd = {  0xB5,   // Cmd
                0x0E,   // DevID
                0xEE,   // Data_H
                0xEE }; // Data_L

            // The reply is the 4-byte request plus 3 bytes: state at index 4, then the electronics
            // major and minor at 5 and 6.
            var dataRead = GetPort().DoCommand(cmd.Length + 3, cmd);

            // parse probe state
            var state = new ProbeState(dataRead[4]);
            if (state.isError)
            {
                var err = ReadError();
                throw new SPFMonoException(string.Format("Probe threw error ({0}) on reading version: {1}.", state, err));
            }

            rv[2] = dataRead[5];
            rv[3] = dataRead[6];

            return rv;
        }

        /// <summary>
        /// Reads measure value.
        /// Throws exception if an error occurs during communication.
        /// </summary>
        /// <returns> Probe state and measure value.</returns>
        public virtual ProbeMeasureValue ReadMeasureValue()
        {
            byte[] cmd = { 0xB1, 0x01 };
            // The reply is 35 bytes: state at 2, then eight 4-byte floats from offset 3, so the
            // dose float spans bytes 31 to 34. The state is stored in the result but not checked
            // here.
            var dataRead = GetPort().DoCommand(32 + cmd.Length + 1, cmd);
            ProbeState state = new ProbeState(dataRead[2]);

            var pmv = new ProbeMeasureValueSPFMono(state);
            pmv.RawD1 = BitConverter.ToSingle(dataRead, 3 + 0 * 4);
            pmv.RawTD1 = BitConverter.ToSingle(dataRead, 3 + 1 * 4);
            pmv.RawB = BitConverter.ToSingle(dataRead, 3 + 2 * 4);
            pmv.RawTB = BitConverter.ToSingle(dataRead, 3 + 3 * 4);
            pmv.RawD2 = BitConverter.ToSingle(dataRead, 3 + 4 * 4);
            pmv.RawTD2 = BitConverter.ToSingle(dataRead, 3 + 5 * 4);
            pmv.Remission = BitConverter.ToSingle(dataRead, 3 + 6 * 4);
            pmv.ErythemaEffectiveDose = BitConverter.ToSingle(dataRead, 3 + 7 * 4);

            return pmv;
        }

        /// <summary>
        /// Uses sub-command 0x03 and a 31-byte reply holding seven floats, so unlike
        /// ReadMeasureValue it leaves ErythemaEffectiveDose unfilled.
        /// </summary>
        public ProbeMeasureValue ReadValue()
        {
            byte[] cmd = { 0xb1, 0x03 };
            var dataRead = GetPort().DoCommand(28 + cmd.Length + 1, cmd);
            ProbeState state = new ProbeState(dataRead[2]);

            var pmv = new ProbeMeasureValueSPFMono(state);
            pmv.RawD1 = BitConverter.ToSingle(dataRead, 3 + 0 * 4);
            pmv.RawTD1 = BitConverter.ToSingle(dataRead, 3 + 1 * 4);
            pmv.RawB = BitConverter.ToSingle(dataRead, 3 + 2 * 4);
            pmv.RawTB = BitConverter.ToSingle(dataRead, 3 + 3 * 4);
            pmv.RawD2 = BitConverter.ToSingle(dataRead, 3 + 4 * 4);
            pmv.RawTD2 = BitConverter.ToSingle(dataRead, 3 + 5 * 4);
            pmv.Remission = BitConverter.ToSingle(dataRead, 3 + 6 * 4);

            return pmv;
        }

        public void SetCalibrationMode()
        {
            // convert SN into byte array
            byte[] SNBytes = new byte[SerialNumber.Length / 2];
            // The serial number is read as hex pairs, so "0A1B2C3D" becomes 0x0A, 0x1B, 0x2C,
            // 0x3D. Fewer than eight hex digits leave SNBytes too short for the fixed indices used
            // below.
            for (int i = 0; i < SerialNumber.Length; i += 2)
            {
                SNBytes[i / 2] = Convert.ToByte(SerialNumber.Substring(i, 2), 16);
            }

            // The serial bytes go out last to first; the example above is sent as BC 3D 2C 1B 0A.
            byte[] cmd = {  0xbc,
                            SNBytes[3],
                            SNBytes[2],
                            SNBytes[1],
                            SNBytes[0]};

            var dataRead = GetPort().DoCommand(6, cmd);
            var state = new ProbeState(dataRead[5]);

            // Success depends on the calibration-mode flag in the state byte at index 5, not on
            // the error flag.
            if (!state.isCalibrationMode)
            {
                var err = ReadError();
                throw new SPFMonoException(string.Format("Failed setting calibration mode ({0}).", err));
            }
        }

        public void SetSilicannCalibrationMode()
        {
            byte[] cmd = { 0xB5, 0x11, 0x17, 0x21, 0x23 };
            // Sent through DoSilicannCmd, so the call waits 10 seconds and checks the echoed
            // request before returning.
            DoSilicannCmd(cmd);
        }

        /// <summary>
        /// Silicann SPF mono init probe
        /// </summary>
        public ProbeState InitProbe()
        {
            // Carries its own CRC16 but is sent directly, without DoSilicannCmd's wait and echo
            // check. The last byte of the 8-byte reply is the state, which is returned without
            // throwing.
            byte[] cmd = { 0xb5, 0xaa, 0x12, 0x16, 0xbb };
            ushort crc16;
            crc16 = Crc16Calculator.ComputeCrc16(cmd);
            cmd = cmd.Concat(BitConverter.GetBytes(crc16)).ToArray();
            byte[] dataRead;
            dataRead = GetPort().DoCommand(cmd.Length + 1, cmd);
            return new ProbeState(dataRead.Last());
        }

        /// <summary>
        /// Silicann only - Resets acq data analysis to start up condition
        /// </summary>
        public void _SyncReset()
        {
            byte[] cmd = { 0xB5, 0x11, 0x12, 0x16, 0x10 };
            DoSilicannCmd(cmd);
        }

        public ProbeState WriteCalibration(SPFMonoCalibrationData cal)
        {
            // SetCalibrationMode throws if the mode cannot be entered, so nothing is written in
            // that case.
            SetCalibrationMode();
            // The CRC is refreshed before Data is appended, so the sent block carries a checksum
            // of its current content.
            cal.UpdateCRC();
            byte[] cmd = { 0xB5, 0x11, 0x12, 0x15 };
            cmd = cmd.Concat(cal.Data).ToArray();
            var dataRead = GetPort().DoCommand(cmd.Length + 1, cmd);

            // The state from the last reply byte is returned even when it flags an error.
            return new ProbeState(dataRead.Last());
        }

        public SPFMonoCalibrationData ReadCalibration()
        {
            byte[] cmd = { 0xB5, 0x11, 0x12, 0x13 };
            // The first step asks for the block size: state at index 4 and a UInt16 size at bytes
            // 5 and 6.
            var dataRead = GetPort().DoCommand(cmd.Length + 3, cmd);
            var state = new ProbeState(dataRead[4]);

            if (state.isError)
            {
                var err = ReadError();
                throw new SPFMonoException(string.Format("Probe error ({0}) reading calibration ({1}).", state, err));
            }

            var dataSize = BitConverter.ToUInt16(dataRead, 5);
            // A size of 0xFFFF means the probe holds no calibration data.
            if (dataSize == 0xFFFF)
            {
                throw new SPFMonoNotInitializedException("Probe has no calibration data.");
            }

            cmd = new byte[] { 0xB5, 0x11, 0x12, 0x14 };
            // The second step reads the block, with 5 bytes of echo and state ahead of the data. A
            // size of 100 gives a 105-byte reply with the data at bytes 5 to 104.
            var rdBlock = GetPort().DoCommand(cmd.Length + 1 + dataSize, cmd);
            state = new ProbeState(rdBlock[4]);
            if (state.isError)
            {
                var err = ReadError();
                throw new SPFMonoException(string.Format("Probe error ({0}) on reading calibration block ({1}).", state, err));
            }

            var rv = new SPFMonoCalibrationData(rdBlock.Skip(5).ToArray());

            // CheckCRC runs on the parsed block before it is returned.
            rv.CheckCRC();
            return rv;
        }

        public void SetLED(byte brightness, byte PWMClock = 4)
        {
            // PWMClock must be between 1 and 7 inclusive; the exception reports the parameter as
            // ClockTickExponent.
            if (PWMClock > 7 || PWMClock < 1)
            {
                throw new ArgumentOutOfRangeException("ClockTickExponent", PWMClock,
                    string.Format("Valid range for ClockTickExponent is between (incl.) 1 to 7 , requested value is {0}.", PWMClock));
            }

            byte[] cmd = { 0xB5, 0x11, 0x15, 0x19, 0x21, brightness, PWMClock };
            DoSilicannCmd(cmd);
        }

        public void SetDarkOffset(byte wiper)
        {
            // wiper is a byte, so 0 is the only value this check rejects.
            if (wiper < 1 || wiper > 255)
            {
                throw new ArgumentOutOfRangeException("wiper", wiper,
                    "Valid ange is between 1 and 255.");
            }

            byte[] cmd = { 0xB5, 0x11, 0x14, 0x18, 0x20, wiper };
            DoSilicannCmd(cmd);
        }

        public void ActivateDoseCalibrationMode()
        {
            // Dose calibration needs calibration mode, and SetCalibrationMode throws first if it
            // cannot be entered. Deactivation sends its command without this step.
            SetCalibrationMode();
            byte[] cmd = { 0xBD, 0x01 };
            var dataRead = GetPort().DoCommand(cmd.Length + 1, cmd);
            var state = new ProbeState(dataRead[2]);

            if (state.isError)
            {
                var err = ReadError();
                throw new SPFMonoException(string.Format("Probe error ({0}) writing calibration ({1}).", state, err));
            }
        }

        public void DeactivateDoseCalibrationMode()
        {
            byte[] cmd = { 0xBD, 0x02 };
            var dataRead = GetPort().DoCommand(cmd.Length + 1, cmd);
            var state = new ProbeState(dataRead[2]);

            if (state.isError)
            {
                var err = ReadError();
                throw new SPFMonoException(string.Format("Probe error ({0}) writing calibration ({1}).", state, err));
            }
        }

        public void ReadMonitorValue(out int monitorVoltage, out int triggerCnt, out int limitVoltage, out int triggerLimit)
        {
            byte[] cmd = { 0xBE };
            // Reply is 8 bytes: the state at 1, monitor voltage ushort at 2-3, trigger count at 4,
            // limit voltage at 5-6, trigger limit at 7.
            var dataRead = GetPort().DoCommand(cmd.Length + 1 + 6, cmd);
            var state = new ProbeState(dataRead[1]);

            if (state.isError)
            {
                var err = ReadError();
                throw new SPFMonoException(string.Format("Probe error ({0}) writing calibration ({1}).", state, err));
            }

            // Both 16-bit values are decoded by BitConverter in machine byte order.
            monitorVoltage = BitConverter.ToUInt16(dataRead, 2);
            triggerCnt = dataRead[4];
            limitVoltage = BitConverter.ToUInt16(dataRead, 5);
            triggerLimit = dataRead[7];
        }

        /// <summary>
        /// Each call prints to the console and blocks the thread for 10 seconds before sending, so
        /// every Silicann command takes at least that long.
        /// </summary>
        public byte[] DoSilicannCmd(byte[] cmd)
        {
            Console.WriteLine("Wait for answer...");
            System.Threading.Thread.Sleep(10000);
            ushort crc16;
            crc16 = Crc16Calculator.ComputeCrc16(cmd);
            cmd = cmd.Concat(BitConverter.GetBytes(crc16)).ToArray();
            // cmd now includes the CRC, so the echo check compares the two CRC bytes too and the
            // state index moves past them. For a 5-byte request, 7 bytes are sent and 9 expected:
            // echo at 0 to 6, state at 7, length byte at 8.
            var dataRead = GetPort().DoCommand(cmd.Length + 2, cmd);
            ProbeState ev = new ProbeState(dataRead[cmd.Length]);

            for (int i = 0; i < cmd.Length; i++)
            {
                // A mismatch in any echoed byte throws before the probe state is evaluated.
                if (dataRead[i] != cmd[i])
                {
                    throw new SPFMonoException("Function ID not equal to request.");
                }
            }

            // The last reply byte is the parameter length. A length too short for the state,
            // payload length and CRC bytes is treated as no response and throws.
            var paralen = dataRead.Last();
            var para = new byte[paralen];

            Console.WriteLine(string.Format("Number of expected bytes in respond: {0}", paralen));
            byte payloadLength = 0;
            if (paralen > 4)
            {
                SPFMonoUArtState uArtState = (SPFMonoUArtState)para[1];
                payloadLength = para[2];
                var receivercrc16 = BitConverter.ToUInt16(para.Skip(3 + payloadLength).ToArray(), 0);

                if (uArtState.isError)
                {
                    var systemError = ReadSystemError();
                    throw new SPFMonoException(string.Format("Probe error ({0}) on reading modul id ({1}).", uArtState.ToString(), systemError));
                }
            }
            else
            {
                throw new SPFMonoException("Error: Probe did not respond.");
            }

            Console.WriteLine(string.Format("Number of bytes in respond: {0}", payloadLength));

            // The probe state is checked only after the length and UART checks have passed.
            if (ev.isError)
            {
                var err = ReadError();
                throw new SPFMonoException(string.Format("SPF Mono Probe threw error BB ({0}) on reading calibration ({1}).", ev, err));
            }

            // Returns at most payloadLength bytes following a 3-byte header.
            return para.Skip(3).Take(payloadLength).ToArray();
        }

        /// <summary>
        /// Reads the Silicann mono spf module id
        /// </summary>
        public int _ReadModuleID()
        {
            byte[] cmd = { 0xB5, 0x11, 0x21, 0x29, 0x43 };
            byte[] res = DoSilicannCmd(cmd);

            // The reply must hold exactly one byte, the module id.
            if (res == null | res.Length != 1)
            {
                throw new SPFMonoException("No module id received.");
            }

            return res[0];
        }

        /// <summary>
        /// Reads the Silicann mono spf led configuration
        /// Brightness + PWM Clock
        /// </summary>
        public (byte Brightness, byte PWMClock) ReadLedConfiguration()
        {
            byte[] cmd = { 0xB5, 0x11, 0x20, 0x28, 0x42 };
            byte[] res = DoSilicannCmd(cmd);

            if (res == null || res.Length < 2)
            {
                throw new SPFMonoException("No led configuration received.");
            }

            // Byte 0 is the brightness and byte 1 the PWM clock, the same order in which SetLED
            // sends them.
            byte PWMClock = res[1];
            byte LEDBrightness = res[0];
            return (LEDBrightness, PWMClock);
        }

        /// <summary>
        /// Reads the Silicann mono spf system error
        /// </summary>
        public SPFMonoSystemError ReadSystemError()
        {
            byte[] cmd = { 0xB5, 0x11, 0x26, 0x2E, 0x0E };
            byte[] res = DoSilicannCmd(cmd);

            // Exactly one byte is expected, and it is wrapped as an SPFMonoSystemError;
            // DoSilicannCmd calls this when the UART state reports an error.
            if (res == null | res.Length != 1)
            {
                throw new SPFMonoException("No system error received.");
            }

            return new SPFMonoSystemError(res[0]);
        }

        protected override string ErrorMessage(int code)
        {
            // Codes 0x0B, 0x1A and 0x26 all give the same wrong-command text; any code not listed
            // falls back to the base class message.
            if (code == 0x0B) { return "Mono SPF Probe: Wrong command."; }
            else if (code == 0x0C) { return "Mono SPF Probe: Wrong parameter."; }
            else if (code == 0x0E) { return "Mono SPF Probe: Values out of scale."; }
            else if (code == 0x0F) { return "Mono SPF Probe: Missing headroom."; }
            else if (code == 0x10) { return "Mono SPF Probe: Wrong calibration version."; }
            else if (code == 0x12) { return "Mono SPF Probe: No calibration."; }
            else if (code == 0x1A) { return "Mono SPF Probe: Wrong command."; }
            else if (code == 0x1B) { return "Mono SPF Probe: Missing emergency power reset."; }
            else if (code == 0x1C) { return "Mono SPF Probe: USP Watchdog."; }
            else if (code == 0x1D) { return "Mono SPF Probe: Emergency.power reset."; }
            else if (code == 0x1E) { return "Mono SPF Probe: Workflow stuck"; }
            else if (code == 0x1F) { return "Mono SPF Probe: Internal watchdog."; }
            else if (code == 0x26) { return "Mono SPF Probe: Wrong command."; }
            else if (code == 0x28) { return "Mono SPF Probe: No silicann module."; }
            else if (code == 0x29) { return "Mono SPF Probe: UART buffer overflow."; }

            else { return base.ErrorMessage(code); }
        }

        #region ISimpleProbe
        public bool WriteCalibrationDataPending
        {
            // The ISimpleProbe pending-calibration flag is not supported here: both get and set
            // throw NotSupportedException.
            get { throw new NotSupportedException(); }
            set { throw new NotSupportedException(); }
        }

        public ProbeState WriteCalibrationOffset()
        {
            // This interface method throws every time; calibration data for this probe goes
            // through WriteCalibration.
            throw new NotSupportedException();
        }
        #endregion
    }
}
