using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using App.Resources;
using Hardware;

namespace JALDATIX
{
    /// <summary>
    /// Wrapper class for Byte-type, containing additional methods to represent state bits
    /// </summary>
    public class SPFMonoUArtState
    {
        /// <summary>
        /// Bit 0 is the initialization flag, bits 1 to 6 are error flags, and bit 7 marks CRC as
        /// inactive.
        /// </summary>
        public byte state;

        public SPFMonoUArtState(byte newState)
        {
            this.state = newState;
        }

        /// <summary>
        /// implicit operator for type conversion from byte to SPFMonoUartState
        /// </summary>
        /// <param name="value">byte value</param>
        public static implicit operator SPFMonoUArtState(byte value)
        {
            // Each conversion makes a new wrapper; two wrappers of the same byte are not
            // reference-equal.
            return new SPFMonoUArtState(value);
        }
        /// <summary>
        /// implicit operator for type conversion from SPFMonoUartState to byte
        /// </summary>
        /// <param name="state">SPFMonoUartState</param>
        public static implicit operator byte(SPFMonoUArtState state)
        {
            // Throws NullReferenceException for a null wrapper.
            return state.state;
        }

        /// <summary>
        /// check if general error
        /// </summary>
        public bool isError { get { return (state & 126) != 0; } }
        /// <summary>
        /// If the flag is 0, the processor has already been initialized; if the flag is a 1 it has just been initialized.
        /// </summary>
        public bool isInitialized { get { return (state & 1) == 0; } }
        /// <summary>
        /// A status value of 1 means the type of the previous command could not be executed, the other bytes are 0xFF.
        /// </summary>
        public bool isCmdError { get { return (state & 2) != 0; } }
        ///<summary>
        ///A status value of 2 means that the type of the previous command was invalid.
        ///</summary>
        public bool unknownCommand { get { return (state & 4) != 0; } }
        ///<summary>
        ///A status value of 3 means that the parameters of the previous command were invalid.
        ///</summary>
        public bool parameterError { get { return (state & 8) != 0; } }
        ///<summary>
        ///A Time out Error has occurred i.e. there has been no communication with the processor for at least one minute.
        ///</summary>
        public bool timeOut { get { return (state & 16) != 0; } }
        ///<summary>
        ///A status value of >4 is a serious system hardware error.
        ///</summary>
        public bool systemError { get { return (state & 32) != 0; } }
        ///<summary>
        ///The firmware detected Cyclic Redundancy Check (CRC) errors in the transmitted command packages.
        ///</summary>
        public bool CRCerror { get { return (state & 64) != 0; } }
        ///<summary>
        /// status of crc
        /// </summary>
        public bool CRCinactive { get { return (state & 128) != 0; } }

        ///<summary>
        ///Converts the numeric value of this instance to its equivalent string representation.
        ///</summary>
        public override string ToString()
        {
            // The format strings come from the resource table and are joined with no separator of
            // their own; any spacing must be in the resources.
            return string.Format(StringTable.Text077(), state) +
                string.Format(StringTable.Text078(), isError) +
                string.Format(StringTable.Text079(), isInitialized) +
                string.Format(StringTable.Text080(), unknownCommand) +
                string.Format(StringTable.Text081(), parameterError) +
                string.Format(StringTable.Text082(), timeOut) +
                string.Format(StringTable.Text083(), systemError) +
                string.Format(StringTable.Text084(), CRCerror) +
                string.Format(StringTable.Text085(), CRCinactive);
        }

    }

    /// <summary>
    /// Wrapper class for Byte-type, containing additional methods to represent state bits
    /// </summary>
    public class SPFMonoSystemError
    {
        /// <summary>
        /// Bits 0x01 to 0x10 are decoded below; higher bits show only in the raw value.
        /// </summary>
        public byte error;

        public SPFMonoSystemError(byte newError)
        {
            this.error = newError;
        }

        /// <summary>
        /// overflow of data
        /// </summary>
        public bool MaximumDoseExceeded { get { return ((error & 0x01) == 0x01); } }

        /// <summary>
        /// data could not saved in internal eeprom
        /// </summary>
        public bool InternalCommunicationError { get { return ((error & 0x02) == 0x02); } }

        /// <summary>
        /// watch dog alert
        /// </summary>
        public bool HardwareWatchdog { get { return ((error & 0x04) == 0x04); } }

        /// <summary>
        /// dark measured to bright
        /// </summary>
        public bool OverexposureAtDarkMeasurement { get { return ((error & 0x08) == 0x08); } }

        /// <summary>
        /// bright measured to bright
        /// </summary>
        public bool OverexposureAtBrightMeasurement { get { return ((error & 0x10) == 0x10); } }

        ///<summary>
        ///Converts the numeric value of this instance to its equivalent string representation.
        ///</summary>
        public override string ToString()
        {
            // Joined the same way as the UART state text, so separators depend on the resource
            // strings.
            return string.Format(StringTable.Text086(), error) +
                string.Format(StringTable.Text087(), MaximumDoseExceeded) +
                string.Format(StringTable.Text088(), InternalCommunicationError) +
                string.Format(StringTable.Text089(), HardwareWatchdog) +
                string.Format(StringTable.Text090(), OverexposureAtDarkMeasurement) +
                string.Format(StringTable.Text091(), OverexposureAtBrightMeasurement);
        }
    }

    /// <summary>
    /// Wrapper class for double-array-type, containing additional methods to represent measurement values
    /// </summary>
    public class ProbeMeasureValueSPFMono : ProbeMeasureValue
    {
        /// <summary>
        /// raw value d1
        /// </summary>
        public double RawD1 { get { return this.Value[0]; } set { this.Value[0] = value; } }
        /// <summary>
        /// raw value td1
        /// </summary>
        public double RawTD1 { get { return this.Value[1]; } set { this.Value[1] = value; } }
        /// <summary>
        /// raw value b
        /// </summary>
        public double RawB { get { return this.Value[2]; } set { this.Value[2] = value; } }
        /// <summary>
        /// raw value tb
        /// </summary>
        public double RawTB { get { return this.Value[3]; } set { this.Value[3] = value; } }
        /// <summary>
        /// raw value d2
        /// </summary>
        public double RawD2 { get { return this.Value[4]; } set { this.Value[4] = value; } }
        /// <summary>
        /// raw value td2
        /// </summary>
        public double RawTD2 { get { return this.Value[5]; } set { this.Value[5] = value; } }
        /// <summary>
        /// remission 
        /// </summary>
        public double Remission { get { return this.Value[6]; } set { this.Value[6] = value; } }
        /// <summary>
        /// erythema effective dose
        /// </summary>
        public double ErythemaEffectiveDose { get { return this.Value[7]; } set { this.Value[7] = value; } }

        /// <summary>
        /// Creates and initializes a new instance of the ProbeMeasureValue class
        /// </summary>
        public ProbeMeasureValueSPFMono()
            : base(new ProbeState(0))
        {
            // Every slot starts as NaN, so a value that was never read shows as NaN and turns any
            // calculation using it into NaN.
            this.Value = new double[8] { double.NaN, double.NaN, double.NaN, double.NaN, double.NaN, double.NaN, double.NaN, double.NaN };
        }

        /// <summary>
        /// Creates and initializes a new instance of the ProbeMeasureValue class
        /// </summary>
        /// <param name="state">ProbeState to be assigned to the current instance.</param>
        public ProbeMeasureValueSPFMono(ProbeState state)
            : base(state)
        {
            // Eight slots, in the same order as the named properties at indices 0 to 7.
            this.Value = new double[8] { double.NaN, double.NaN, double.NaN, double.NaN, double.NaN, double.NaN, double.NaN, double.NaN };
        }

        /// <summary>
        /// Creates and initializes a new instance of the ProbeMeasureValue class
        /// </summary>
        /// <param name="state">ProbeState to be assigned to the current instance.</param>
        /// <param name="values">Array of double values to be assigned to the current instance.</param>
        public ProbeMeasureValueSPFMono(ProbeState state, double[] values)
            : base(state, values)
        {
            // Null is passed on to the base. Any other array must have exactly eight entries, or
            // the named properties would index outside it.
            if (values != null && values.Length != 8)
            {
                throw new ArgumentException(StringTable.Text268(), StringTable.Text269());
            }
        }

        /// <summary>
        /// Bright ratio minus the mean of the two dark ratios. Example: B 200 and TB 100 give 2; D1
        /// 10 and TD1 10 give 1; D2 30 and TD2 10 give 3. The dark mean is 2, so the remission is
        /// 0. A zero time gives infinity or NaN, not an exception.
        /// </summary>
        public double CalculateRemission()
        {
            return RawB / RawTB - ((RawD1 / RawTD1 + RawD2 / RawTD2) / 2);
        }
    }

    /// <summary>
    /// Base class for binary data stored in the probes EEPROM.
    /// </summary>
    public class SPFMonoDataBase
    {
        /// <summary>
        /// Layout: bytes 0-1 CRC, 2-3 length, 4-5 major version, 6-7 minor version. Calibration
        /// date from 20. All multi-byte fields use host byte order through BitConverter.
        /// </summary>
        public readonly ushort MajorVersion_Implemented = 0x0001;
        public readonly ushort MinorVersion_Implemented = 0x0000;
        readonly int minDataLength;

        public byte[] Data;

        /// <summary>
        /// The array must exist before the version setters run, because they write into it. Any
        /// major or minor other than the implemented pair throws here.
        /// </summary>
        public SPFMonoDataBase(int minDataLength = 8, ushort major = 0x0001, ushort minor = 0x0000)
        {
            this.Data = new byte[minDataLength];
            this.minDataLength = minDataLength;
            this.MajorVersion = major;
            this.MinorVersion = minor;
            // The length setter writes the array length into bytes 2-3; the value on the right is
            // not stored.
            nBytes = 0xFFFF;
        }

        /// <summary>
        /// extracting calibration date
        /// </summary>
        public DateTime? CalibrationDate { get
            {
                try
                {
                    // A short array or an invalid stored date gives null instead of an exception.
                    return Util.BytesToDateTime(Data, 20);
                }
                catch (ArgumentOutOfRangeException) { return null; }
                catch (ArgumentException) { return null; }
            }
            set
            {
                // Throws if the array is too short to hold the encoded date from index 20.
                Util.DateTimeToBytes(value).CopyTo(Data, 20);
            }
        }

        /// <summary>
        /// calculated crc value from present data
        /// </summary>
        public ushort CRC { get { return BitConverter.ToUInt16(Data, 0); } set { BitConverter.GetBytes(value).CopyTo(Data, 0); } }

        /// <summary>
        /// prescribed data implementation version
        /// </summary>
        public ushort MinorVersion
        {
            // Reading a different stored minor version throws at once; callers never get a
            // mismatched value.
            get { 
                ushort loaded = BitConverter.ToUInt16(Data, 6);
                if (loaded != MinorVersion_Implemented)
                    throw new ArgumentOutOfRangeException(StringTable.Text092(), String.Format(StringTable.Text093(), MajorVersion_Implemented, MinorVersion_Implemented, loaded));
                return loaded;
            }
            set
            {
                if (value != MinorVersion_Implemented)
                    throw new ArgumentOutOfRangeException(StringTable.Text092(), String.Format(StringTable.Text094(), MajorVersion_Implemented, MinorVersion_Implemented, value));
                BitConverter.GetBytes(value).CopyTo(Data, 6);
            }
        }

        /// <summary>
        /// prescribed data implementation version
        /// </summary>
        public ushort MajorVersion
        {
            // Reading a different stored major version throws at once, the same way as the minor
            // version.
            get {
                ushort loaded = BitConverter.ToUInt16(Data, 4);
                if (loaded != MajorVersion_Implemented)
                    throw new ArgumentOutOfRangeException(StringTable.Text095(), String.Format(StringTable.Text096(), MajorVersion_Implemented, MinorVersion_Implemented, loaded));
                return loaded;
            }
            set
            {
                if (value != MajorVersion_Implemented)
                    throw new ArgumentOutOfRangeException(StringTable.Text095(), String.Format(StringTable.Text094(), MajorVersion_Implemented, MinorVersion_Implemented, value));
                BitConverter.GetBytes(value).CopyTo(Data, 4);
            }
        }

        /// <summary>
        /// number of bytes (including this)
        /// </summary>
        public ushort nBytes
        {
            get
            {
                return BitConverter.ToUInt16(Data, 2);
            }
            private set
            {
                if (Data.Length > 0xFFFF)
                    throw new SPFMonoException(String.Format(StringTable.Text097(), Data.Length, 0xFFFF));
                BitConverter.GetBytes((ushort)Data.Length).CopyTo(Data, 2);
            }
        }

        /// <summary>
        /// Bytes 2-3 are refreshed to the array length first, so a stored length that differs is
        /// overwritten before the CRC is computed. The CRC covers everything from index 2 on.
        /// </summary>
        public void CheckCRC() {
            nBytes = 0xFFFF;
            ushort calculatedCRC = Crc16Calculator.ComputeCrc16(Data.Skip(2).ToArray());
            if (calculatedCRC != CRC)
                throw new SPFMonoCRCException(String.Format(StringTable.Text098(), CRC, calculatedCRC));
        }

        public void CheckDataVersion()
        {
            // The version getters throw ArgumentOutOfRangeException on a mismatch before this
            // comparison is made.
            if (MajorVersion != MajorVersion_Implemented || MinorVersion != MinorVersion_Implemented)
                throw new SPFMonoException(String.Format(StringTable.Text099(), MajorVersion, MinorVersion, MajorVersion_Implemented, MinorVersion_Implemented));
        }

        public void CheckMinDataLength()
        {
            // Only the lower bound is checked; longer arrays are accepted.
            if (Data.Length < minDataLength)
                throw new SPFMonoException(String.Format(StringTable.Text100(), minDataLength, Data.Length));
        }

        public void UpdateCRC()
        {
            // The CRC covers bytes from index 2 onward and is written to bytes 0-1.
            ushort calculatedCRC = Crc16Calculator.ComputeCrc16(Data.Skip(2).ToArray());
            CRC = calculatedCRC;
        }
    }

    /// <summary>
    /// Calibration block, 34 bytes, laid out after the common 8-byte header.
    /// </summary>
    public class SPFMonoCalibrationData : SPFMonoDataBase
    {
        public SPFMonoCalibrationData() : base(34) { } //0..33 with standard version

        /// <summary>
        /// The given array is used as is, not copied, so later writes through the properties change
        /// the caller's buffer. Only 8 bytes are required; fields past that throw on shorter arrays
        /// when they are read.
        /// </summary>
        public SPFMonoCalibrationData(byte[] data) : base(8) //check for 8 to avoid reading outside
        {
            this.Data = data;
            CheckMinDataLength();
            CheckDataVersion();
        }

        //byte 8
        /// <summary>
        /// darkmeasurement threshold (digits). 65 with 4,5mm.
        /// </summary>
        public byte DarkOffset { get { return Data[8]; } set { if (value < 1) throw new ArgumentOutOfRangeException(StringTable.Text270(), value, StringTable.Text271()); Data[8] = value; } }

        //bytes 9..10
        /// <summary>
        /// E_effective limit of one occurence (dn from 0 to 1023)
        /// </summary>
        public ushort DoseLimitThreshold { get { return BitConverter.ToUInt16(Data, 9); } set { if (value > 1023) throw new ArgumentOutOfRangeException(StringTable.Text272(), String.Format(StringTable.Text273(), value)); BitConverter.GetBytes(value).CopyTo(Data, 9); } }

        //byte 11
        /// <summary>
        /// number of thresholds/occurences of doses
        /// </summary>
        public byte DoseLimitTriggerCnt { get { return Data[11]; } set { Data[11] = value; } }

        /// <summary>
        /// complete dose 
        /// </summary>
        /// <returns>Double value</returns>
        public double GetTotalDoseLimit() { return DoseLimitThreshold * DoseLimitTriggerCnt; }

        //bytes 12..15
        /// <summary>
        /// LED wavelength Lambda (nm)
        /// </summary>
        public float LEDWavelength { get { return BitConverter.ToSingle(Data, 12); } set { BitConverter.GetBytes(value).CopyTo(Data, 12); } }

        //bytes 16..19
        /// <summary>
        /// LED FWHM Delta_lambda (nm)
        /// </summary>
        public float LEDFWHM { get { return BitConverter.ToSingle(Data, 16); } set { BitConverter.GetBytes(value).CopyTo(Data, 16); } }

        //bytes 27..28
        /// <summary>
        /// target control voltage(V) for LED power, ADC digits (#) read back from control loop
        /// </summary>
        public ushort MonitorTargetVoltageDN { get { return BitConverter.ToUInt16(Data, 27); } set { BitConverter.GetBytes(value).CopyTo(Data, 27); } }

        /// <summary>
        /// calculated target control voltage (V) for LED power
        /// </summary>
        public double MonitorTargetVoltage { get { return (MonitorTargetVoltageDN/1023.0 * 5.0); } set { if (value < 0) throw new ArgumentOutOfRangeException(StringTable.Text274(), value, StringTable.Text275()); if (value > 5.004887096774193) throw new ArgumentOutOfRangeException(StringTable.Text274(), value, StringTable.Text276()); MonitorTargetVoltageDN = (ushort)Math.Floor(value * 1023 / 5); } }

        //byte 29
        /// <summary>
        /// number of thresholds/occurances of valid measured values within the target area that enable dose measurement
        /// </summary>
        public byte MonitorTargetTriggerCnt { get { return Data[29]; } set { Data[29] = value; } }

        /// <summary>
        /// The voltage is cut to a whole number before multiplying. Example: 4.9 V and a count of 3
        /// give 4 × 3 = 12.
        /// </summary>
        public int getTotalMonitorTargetValue() { return MonitorTargetTriggerCnt * (int)MonitorTargetVoltage; }

        //bytes 30..33 defined with fw 0x0002
        /// <summary>
        /// power calibration factor for increased measuring range
        /// </summary>
        public float PowerCalibrationFactor { get { return BitConverter.ToSingle(Data, 30); } set { BitConverter.GetBytes(value).CopyTo(Data, 30); } }

    }

    /// <summary>
    /// Zero-adjust block: the common 8-byte header plus one LED power byte, 11 bytes in all.
    /// </summary>
    public class SPFMonoZeroAdjust : SPFMonoDataBase
    {
        public SPFMonoZeroAdjust() : base(11) { } //0..10 with standard version

        //byte 8
        /// <summary>
        /// LED power at zero dose adjustment
        /// </summary>
        public byte LEDPower { get { return Data[8]; } set { Data[8] = value; } }
    }
}
