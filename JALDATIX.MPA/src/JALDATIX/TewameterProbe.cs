/*
 * Models a probe with six slots of four sensors each, 24 in all, and talks to it through port
 * commands: it reads TEWL, temperature and humidity for every sensor, zeroes sensors, detects
 * which slots are fitted, reads zero offsets and writes calibration offsets. The device sends
 * readings column by column across the slots, and each reading method remaps them into slot-major
 * order, with four consecutive indices per slot to match the Sensor enum. The constructor reads
 * the firmware subversion into FullVersion, which CheckMinProbeVersion and Cal_WriteOffsets
 * compare against later. CheckAvailableSlots caches slot presence, and AvailableSlots and
 * AvailableSensors read it back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using App.Resources;

namespace JALDATIX
{
    /// Klasse für TW24-Sonde.
    ///
    public class TewameterProbe : GenericSimpleProbe, ISimpleProbe
    {
        /// <summary>
        /// Sensors are ordered slot by slot: values 0..3 are A1..D1 in slot 0, values 4..7 are
        /// A2..D2 in slot 1, and so on, so a sensor's number divided by 4 gives its slot.
        /// </summary>
        public enum Sensor
        {
            A1, B1, C1, D1,
            A2, B2, C2, D2,
            A3, B3, C3, D3,
            A4, B4, C4, D4,
            A5, B5, C5, D5,
            A6, B6, C6, D6,
        }

        /// <summary>
        /// Holds one sensor's readings, where null marks a value that came back as its sentinel.
        /// </summary>
        public class SensorMeasurement
        {
            double? _tewl;
            double? _t1;
            double? _t2;
            double? _rh1;
            double? _rh2;

            public double? TEWL { get { return _tewl; } internal set { _tewl = value; } }
            public double? T1 { get { return _t1; } internal set { _t1 = value; } }
            public double? T2 { get { return _t2; } set { _t2 = value; } }
            public double? rH1 { get { return _rh1; } set { _rh1 = value; } }
            public double? rH2 { get { return _rh2; } set { _rh2 = value; } }
        }
        /// <summary>
        /// Returns the four sensors of slot idx by casting idx*4 through idx*4+3, so slot 2 gives
        /// A3..D3. Callers pass 0..5.
        /// </summary>
        static public List<TewameterProbe.Sensor> GetSlotSensors(int idx)
        {
            List<TewameterProbe.Sensor> sensors = new List<TewameterProbe.Sensor>();
            for (int i = 0; i < 4; ++i)
            {
                sensors.Add((TewameterProbe.Sensor)(idx * 4 + i));
            }
            return sensors;
        }
        static public List<TewameterProbe.Sensor> GetAllSensors()
        {
            List<Sensor> sensors = new List<Sensor>();
            for (int i = 0; i < 6; ++i)
            {
                sensors.AddRange(GetSlotSensors(i));
            }
            return sensors;
        }
        /// <summary>
        /// Expects the layout that ReadMeasureValue builds: five blocks of 24 holding TEWL, T1, T2,
        /// rH1 and rH2. The entry count is mv.Length / 5 while the block stride stays 24, so a
        /// 120-value array yields 24 entries, and sensor 5 takes its T1 from mv[29].
        /// </summary>
        static public List<SensorMeasurement> ProbeMeasureValueToSensorMeasurement(double[] mv)
        {
            List<SensorMeasurement> sensorMeasures = new List<SensorMeasurement>();
            for (int i = 0; i < mv.Length / 5; i++)
            {
                SensorMeasurement s = new SensorMeasurement();
                s.TEWL = mv[i];
                if (s.TEWL == FALSE_VALUE_TEWL) s.TEWL = null;
                s.T1 = mv[i + 1 * MaxSensors];
                if (s.T1 == FALSE_VALUE_T) s.T1 = null;
                s.T2 = mv[i + 2 * MaxSensors];
                if (s.T2 == FALSE_VALUE_T) s.T2 = null;
                s.rH1 = mv[i + 3 * MaxSensors];
                if (s.rH1 == FALSE_VALUE_RH) s.rH1 = null;
                s.rH2 = mv[i + 4 * MaxSensors];
                if (s.rH2 == FALSE_VALUE_RH) s.rH2 = null;
                sensorMeasures.Add(s);
            }
            return sensorMeasures;
        }

        /// <summary>
        /// Sentinel readings that mean no valid value. ProbeMeasureValueToSensorMeasurement turns
        /// them into null, and Cal_WriteOffsets uses them to bound the deltas.
        /// </summary>
        new public const double FALSE_VALUE_T = 160.0;
        new public const double FALSE_VALUE_RH = 170.0;
        new public const double FALSE_VALUE_TEWL = 327.66;
        public const double FALSE_VALUE_TOFS = 320.0;
        public const double FALSE_VALUE_RHOFS = 320.0;

        // Follow Features of TW24
        private byte[] _FullVersion = null;
        /// <summary>
        /// Holds four bytes: major and minor from the Version string, then two subversion bytes
        /// from the device, set by GetSubversion during construction.
        /// </summary>
        public byte[] FullVersion { get { return _FullVersion; } private set { _FullVersion = value; } }

        const int MaxAvailableSlots = 6;
        const int SensorPerSlot = 4;
        const int MaxSensors = MaxAvailableSlots * SensorPerSlot;
        public int MaxAvailableSensors { get { return MaxSensors; } }
        public int InsertableSlots { get { return MaxAvailableSlots; } }
        /// <summary>
        /// Caches slot presence, all false until CheckAvailableSlots fills it. AvailableSlots hands
        /// out copies, so callers cannot change the cache.
        /// </summary>
        private List<bool> _availableSlots = new List<bool>() {
            false, false, false, false, false, false
        };
        public List<bool> AvailableSlots { get { return new List<bool>(this._availableSlots); } }
        /// <summary>
        /// Lists the sensors of fitted slots only, in slot order, and is empty until
        /// CheckAvailableSlots has run.
        /// </summary>
        public List<Sensor> AvailableSensors
        {
            get
            {
                List<Sensor> AvailableSensors = new List<Sensor>();
                for (int i = 0; i < this._availableSlots.Count; i++)
                {
                    if (this._availableSlots[i])
                    {
                        AvailableSensors.AddRange(GetSlotSensors(i));
                    }
                }
                return AvailableSensors;
            }
        }
        private bool _BeingZeroed = false;
        public bool WriteCalibrationDataPending { get { return _BeingZeroed; } set { _BeingZeroed = value; } }

        internal TewameterProbe(CKPort port, int typeId, string name, string sn, string version, byte address) :
            base(port, typeId, name, sn, version, address)
        {
            IsContinuousMeasurement = true;
            // Standard: Application Trigger Mode
            UsedTriggerMode = TriggerMode.Application;

            // GetSubversion sets FullVersion before its status is checked here, so a constructed
            // probe always has FullVersion set.
            ProbeState ps = GetSubversion();
            if (ps.isError)
                throw new Exception(StringTable.Text415());
        }

        #region Steuerbefehle

        /// <summary>
        /// Returns 120 values in blocks of 24: TEWL, then T1, T2, rH1 and rH2. On an early error
        /// the array comes back all zero along with that state.
        /// </summary>
        public ProbeMeasureValue ReadMeasureValue()
        {
            int cnt = 5;
            var mValues = new double[MaxAvailableSensors * cnt];
            ProbeState ps = this.SelectProbe();
            if (ps.isError)
                return new ProbeMeasureValue(ps, mValues);

            // The reply is 50 bytes: the status at index 1, then 24 two-byte TEWL values in
            // hundredths.
            byte[] ba = GetPort().DoCommand((2 + 2 * MaxAvailableSensors), new byte[] { AirBoxCmd.CmdMeasure });
            ps = new ProbeState(ba[0 + 1]);
            if (ps.isError)
                return new ProbeMeasureValue(ps, mValues);

            for (int i = 0; i < MaxAvailableSensors; ++i)
            {
                int idx = (i % MaxAvailableSlots);
                // Wire value i belongs to slot i % 6 and column i / 6 and lands at 4*slot +
                // column, so i = 7 goes to index 5, which is B2.
                idx = SensorPerSlot * idx + (i / MaxAvailableSlots);
                mValues[idx] = Util.IntFromTwoByte(ba[2 + i * 2], ba[3 + i * 2]) * 0.01;
            }
            byte[] cmd = new byte[] { AirBoxCmd.CmdMeasure, 3 };
            // The reply is 195 bytes, with the status at index 2 followed by 48 four-byte records.
            // Records 0..23 carry T1 and T2 and records 24..47 carry rH1 and rH2, each value in
            // bytes 1-2 and 3-4 of its record. The last byte read is 2 + 4*47 + 4 = 194. The
            // method returns this second status.
            ba = GetPort().DoCommand((3 + 8 * MaxAvailableSensors), cmd);
            ps = new ProbeState(ba[1 + 1]);
            // These values follow the TEWL block, so T1, T2, rH1 and rH2 fill blocks 1 to 4. They
            // are remapped to slot order like the TEWL values.
            int offs = MaxAvailableSensors;
            for (int i = 0; i < MaxAvailableSensors; ++i)
            {
                int idx = (i % MaxAvailableSlots);
                idx = SensorPerSlot * idx + (i / MaxAvailableSlots);
                mValues[offs + idx + 0 * MaxAvailableSensors] = Util.IntFromTwoByte(ba[2 + i * 4 + 1], ba[2 + i * 4 + 2]) * 0.01;
                mValues[offs + idx + 1 * MaxAvailableSensors] = Util.IntFromTwoByte(ba[2 + i * 4 + 3], ba[2 + i * 4 + 4]) * 0.01;

                mValues[offs + idx + 2 * MaxAvailableSensors] = Util.IntFromTwoByte(ba[2 + 4 * (i + MaxAvailableSensors) + 1], ba[2 + 4 * (i + MaxAvailableSensors) + 2]) * 0.01;
                mValues[offs + idx + 3 * MaxAvailableSensors] = Util.IntFromTwoByte(ba[2 + 4 * (i + MaxAvailableSensors) + 3], ba[2 + 4 * (i + MaxAvailableSensors) + 4]) * 0.01;
            }
            return new ProbeMeasureValue(ps, mValues);
        }
        /// <summary>
        /// Measures first, then zeroes one sensor with 0xB3 and address 2 + sensorIdx, taking the
        /// status from reply byte 2. The index is used as given, so 0 sends 0x02, and a sum outside
        /// 0..255 makes Convert.ToByte throw.
        /// </summary>
        public ProbeState DoZeroCal(int sensorIdx)
        {
            ProbeState ps;
            if ((ps = this.SelectProbe()).isError)
                return ps;
            if ((ps = this.ReadMeasureValue().State).isError)
                return ps;
            byte[] ba = new byte[2] { 0xB3, Convert.ToByte(2 + sensorIdx) };
            if ((ps = new ProbeState(GetPort().DoCommand(3, ba)[0 + 2])).isError)
                return ps;
            return ps;
        }
        /// <summary>
        /// Takes one measurement, then zeroes the sensors in order and stops at the first failure,
        /// writing its index to errorSensorIdx. If none fail, errorSensorIdx keeps its value and
        /// the last status is returned; an empty list returns the measurement's state.
        /// </summary>
        public ProbeState DoZeroCal(IEnumerable<int> sensorIdxs, ref int errorSensorIdx)
        {
            ProbeState ps;
            if ((ps = this.SelectProbe()).isError)
                return ps;
            // Die Sonden müssen vorher gemessen sein
            if ((ps = this.ReadMeasureValue().State).isError)
                return ps;

            foreach (int sensorIdx in sensorIdxs)
            {
                byte[] ba = new byte[2] { 0xB3, Convert.ToByte(2 + sensorIdx) };
                if ((ps = new ProbeState(GetPort().DoCommand(3, ba)[0 + 2])).isError)
                {
                    errorSensorIdx = sensorIdx;
                    return ps;
                }
            }
            return ps;
        }
        public ProbeState DoZeroCal(IEnumerable<Sensor> sensors, ref Sensor errorSensor)
        {
            int idx = 0;
            List<int> sensorIdxs = new List<int>();
            foreach (Sensor s in sensors)
                sensorIdxs.Add((int)s);

            // idx starts at 0, so when no sensor fails, errorSensor comes back as A1.
            ProbeState ps = this.DoZeroCal(sensorIdxs, ref idx);
            errorSensor = (Sensor)idx;
            return ps;
        }
        /// <summary>
        /// Queries slot presence with 0xB3 0x26. Reply byte 2 is the status and bytes 3..8 hold one
        /// flag per slot, where nonzero means fitted. The cache is updated only on success, and the
        /// caller receives a copy.
        /// </summary>
        public ProbeState CheckAvailableSlots(ref List<bool> availableSlots)
        {
            ProbeState ps = this.SelectProbe();
            if (ps.isError)
                return ps;

            byte[] cmd = new byte[] { 0xB3, 0x26 };
            byte[] ba = GetPort().DoCommand(9, cmd);
            ps = new ProbeState(ba[0 + 2]);
            if (ps.isError)
                return ps;
            for (int i = 0; i < MaxAvailableSlots; ++i)
                this._availableSlots[i] = ba[i + 3] != 0;

            availableSlots = new List<bool>(this._availableSlots);
            return ps;
        }
        // Subversion lesen
        public ProbeState ReadFWSubVersion(out byte sub_version1, out byte sub_version2)
        {
            ProbeState ps = SelectProbe();
            if (ps.isError)
            {
                sub_version1 = 0;
                sub_version2 = 0;
                return ps;
            }
            // Sends the same query as GetSubversion, with the status at reply byte 4 and the
            // sub-version in bytes 5 and 6, but FullVersion stays unchanged.
            byte[] cmd = { 0xb5, 0x0E, 0xEE, 0xEE };
            byte[] ar = GetPort().DoCommand(7, cmd);
            ps = new ProbeState(ar[4]);
            sub_version1 = ar[5];
            sub_version2 = ar[6];
            return ps;
        }
        /// <summary>
        /// Messen der RH- und T-Nullpunkt-Offsets
        /// </summary>
        /// <returns>Feld mit: [0 ... _sensors-1] = Offsets, [_sensors ... 2*_sensors-1] = Referenzen</returns>
        public ProbeMeasureValue ReadZeroOffsets()
        {
            int skp = 4;
            int cnt = 2;
            var mValues = new double[MaxAvailableSensors * cnt];
            ProbeState ps = this.SelectProbe();
            if (ps.isError)
                return new ProbeMeasureValue(ps, mValues);
            byte[] cmd = new byte[] { AirBoxCmd.CmdSetValue, 1 };
            // The reply is 3 + 4*24 = 99 bytes, with the status at index 2. Record i holds its
            // offset at bytes 3+4i and 4+4i and its reference at bytes 5+4i and 6+4i, in
            // hundredths, and both are remapped to slot order as in ReadMeasureValue.
            byte[] ba = GetPort().DoCommand((3 + skp * MaxAvailableSensors), cmd);
            ps = new ProbeState(ba[0 + 2]);
            if (ps.isError)
                return new ProbeMeasureValue(ps, mValues);

            for (int i = 0; i < MaxAvailableSensors; ++i)
            {
                int idx = (i % MaxAvailableSlots);
                idx = SensorPerSlot * idx + (i / MaxAvailableSlots);

                mValues[idx + 0 * MaxAvailableSensors] = Util.IntFromTwoByte(ba[2 + i * skp + 1], ba[2 + i * skp + 2]) * 0.01; // Offsets
                mValues[idx + 1 * MaxAvailableSensors] = Util.IntFromTwoByte(ba[2 + i * skp + 3], ba[2 + i * skp + 4]) * 0.01; // Reference
            }

            return new ProbeMeasureValue(ps, mValues);
        }

        public bool CheckMinProbeVersion(byte[] fullversion)
        {
            if (fullversion.Length != FullVersion.Length)
                throw new ArgumentOutOfRangeException(StringTable.Text416(), fullversion.Length, StringTable.Text417() + FullVersion.Length.ToString() + StringTable.Text418());

            for (int i = 0; i < fullversion.Length; ++i)
                if (fullversion[i] != FullVersion[i])
                {
                    if (fullversion[i] > FullVersion[i])
                        return false;
                    else
                        return true;
                }
            return true;
        }

        /// <summary>
        /// Pearsonzahl an den TW24-ProbePort senden und den Kalibrier-Modus einschalten.
        /// </summary>
        public ProbeState SetCalibrationMode()
        {
            // SerialNumber is read as hex digit pairs and needs at least eight digits. Its first
            // four bytes go out in reverse, so 0A1B2C3D is sent as 3D 2C 1B 0A. The status is
            // reply byte 5.
            byte[] sn = new byte[this.SerialNumber.Length / 2];
            for (int i = 0; i < this.SerialNumber.Length; i += 2)
                sn[i / 2] = Convert.ToByte(this.SerialNumber.Substring(i, 2), 16);
            byte[] ba1 = { 0xBC, sn[3], sn[2], sn[1], sn[0] };
            return new ProbeState(GetPort().DoCommand(6, ba1)[0 + 5]);
        }

        /// <summary>
        /// 2 Offsets auf eine Sensoradr schreiben
        /// </summary>
        /// <returns>ProbeState</returns>
        /// <param name="sensorIdx">Sensorindex.</param>
        /// <param name="deltaT">Die Differenz des Temperaturnullpunkt in °C, nicht 100°C!</param>
        /// <param name="deltarH">Die Differenz des Feuchtenullpunkt in %, nicht 100%!</param>
        public ProbeState Cal_WriteOffsets(int sensorIdx, double deltaT, double deltarH)
        {
            // Sonde muss schon im KalibrierModus sein
            if (!this.CheckMinProbeVersion(new byte[] { 0x01, 0x00, 0x00, 0x1b }))
                throw new NotSupportedException(StringTable.Text419() + FullVersion[0] + StringTable.Text006() + FullVersion[1] + StringTable.Text006() + FullVersion[2] + StringTable.Text006() + FullVersion[3] + StringTable.Text420());

            // Keeping each delta's magnitude below 160 and 170 also guarantees that delta * 100
            // fits in a short.
            if (Math.Abs(deltaT) >= FALSE_VALUE_T)
                throw new ArgumentOutOfRangeException(StringTable.Text421(), deltaT, StringTable.Text422() + FALSE_VALUE_T.ToString());
            if (Math.Abs(deltarH) >= FALSE_VALUE_RH)
                throw new ArgumentOutOfRangeException(StringTable.Text421(), deltarH, StringTable.Text423() + FALSE_VALUE_RH.ToString());
            short sDeltaT = Convert.ToInt16(Math.Round(deltaT * 100));
            short sDeltarH = Convert.ToInt16(Math.Round(deltarH * 100));
            int iSlot = sensorIdx / SensorPerSlot;
            int iSColumn = (sensorIdx % SensorPerSlot);
            // Converts the slot-major sensor index back to wire order, inverting
            // ReadMeasureValue's mapping: sensor 5, in slot 1 column 1, becomes address 7 and is
            // sent as 0x09.
            int iAddr = iSlot + 6 * iSColumn;
            byte tAddr = (byte)(0x02 + iAddr);
            // Deltas travel in hundredths as little-endian shorts, so a deltaT of -0.5 becomes -50
            // and is sent as 0xCE 0xFF. The status is the last reply byte.
            byte[] cmds = new byte[8] { 0xB3, tAddr, 0xcc, 0xdd, (byte)(sDeltaT & 0xFF), (byte)(sDeltaT >> 8), (byte)(sDeltarH & 0xFF), (byte)(sDeltarH >> 8) };
            byte[] ar = GetPort().DoCommand(cmds.Length + 1, cmds);
            return new ProbeState(ar.Last());
        }

        public ProbeState WriteCalibrationOffset()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Codes 21..37 are specific to this probe, and all other codes come from the base class.
        /// </summary>
        protected override string ErrorMessage(int code)
        {
            switch (code)
            {
                #region Allgemeine Fehler
                case 21:
                    return StringTable.Text424();
                case 22:
                    return StringTable.Text425();
                case 23:
                    return StringTable.Text426();
                case 24:
                    return StringTable.Text427();
                case 25:
                    return StringTable.Text428();
                case 26:
                    return StringTable.Text429();
                case 27:
                    return StringTable.Text430();
                case 28:
                    return StringTable.Text431();
                case 29:
                    return StringTable.Text432();
                case 30:
                    return StringTable.Text433();
                case 31:
                    return StringTable.Text434();
                #endregion
                #region Critical Errors
                case 32:
                    return StringTable.Text435();
                case 33:
                    return StringTable.Text436();
                case 34:
                    return StringTable.Text437();
                case 35:
                    return StringTable.Text438();
                case 36:
                    return StringTable.Text439();
                case 37:
                    return StringTable.Text440();
                #endregion
                default:
                    // Fehler aus ProbePort
                    return base.ErrorMessage(code);
            }
        }
        #endregion
        #region Funktionen
        /// <summary>
        /// Die Subversion wird in der "Version"-Property gespeichert
        /// </summary>
        /// <returns>The subversion.</returns>
        private ProbeState GetSubversion()
        {
            // Version must carry single digits at positions 0 and 2, as in 1.2; any other shape
            // makes Substring or Convert.ToByte throw.
            byte[] arD = new byte[4];
            arD[0] = Convert.ToByte(Version.Substring(0, 1));
            arD[1] = Convert.ToByte(Version.Substring(2, 1));

            byte[] cmds = { 0xB5, 0x0E, 0xEE, 0xEE };
            byte[] ar = GetPort().DoCommand(cmds.Length + 3, cmds);
            ProbeState ps = new ProbeState(ar[4]);
            arD[2] = ar[5];
            arD[3] = ar[6];

            // FullVersion and Subversion are set whatever the status, and the constructor checks
            // the status afterwards.
            FullVersion = arD;

            Subversion = arD[2].ToString() + StringTable.Text006() + arD[3].ToString();
            return ps;
        }
        #endregion
    }
}
