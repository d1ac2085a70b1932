using System;
using System.Linq;
using App.Resources;
using JALDATIX.Algorithms.TMHex;
using JALDATIX.HMath.RobustEstimator;

namespace JALDATIX
{
    /// <summary>
    /// TEWL probe with a matrix of temperature/humidity sensors in its cylinder: rows along the
    /// axis, columns around it. The probe delivers only the raw matrix; TEWL and the derived values
    /// are computed here from the humidity profile along the axis, using the geometry calibration
    /// (ProbeCalibrationTMHex) and the zero offsets (ProbeZeroTM300) stored in the probe.
    /// </summary>
    public class TewameterHex : GenericSimpleProbe, ISimpleProbe
    {
        public class TewameterHexCalibrationCorruptException : Exception
        {
            public TewameterHexCalibrationCorruptException(string message) : base(message)
            {
            }
        }

        public class TewameterHexCalibrationVersionMissmatchException : Exception
        {
            public TewameterHexCalibrationVersionMissmatchException(ushort storedMajor, ushort storedMinor, ushort major, ushort minor)
                : base(string.Format(StringTable.Text099(), storedMajor, storedMinor, major, minor))
            {
            }
        }

        public class TewameterHexNotCalibratedException : Exception
        {
            public TewameterHexNotCalibratedException(string message) : base(message)
            {
            }
        }

        // Memory blocks of the probe, read through the 0xB3 calibration
        // command that the other Tewameters use.
        const byte CalibrationBlock = 0;
        const byte ZeroOffsetBlock = 1;

        // Constants for the heat losses: thermal conductivity of air in W/(m K) and latent
        // heat of evaporation of water at skin temperature in J/g.
        const double AirThermalConductivity = 0.0262;
        const double LatentHeatH2O = 2430;

        ProbeCalibrationTMHex _calibration;
        ProbeZeroTM300 _zero;

        internal TewameterHex(CKPort port, int typeId, string name, string sn, string version, byte address)
            : base(port, typeId, name, sn, version, address)
        {
            // Measurements repeat while triggered, no more often than once per second.
            IsContinuousMeasurement = true;
            UsedTriggerMode = TriggerMode.ReedswitchAndApplication;
            MeasurementMinInterval = TimeSpan.FromSeconds(1);
        }

        public bool WriteCalibrationDataPending { get; set; }

        /// <summary>
        /// Returns a ProbeMeasureValueTMHex. The zero-corrected T and rH of every sensor are turned
        /// into water concentrations (g/m³) and fitted robustly against the sensor positions; Fick's
        /// law with the diffusion coefficient at the evaluation position gives TEWL in g/(m² h),
        /// the fit's residual spread gives TEWL_err. Skin and ambient values are the fitted lines at
        /// the skin end and at the open end of the cylinder. Calibration errors throw.
        /// </summary>
        public ProbeMeasureValue ReadMeasureValue()
        {
            LoadCalibration();
            uint rows = _calibration.nRows;
            uint cols = _calibration.nCols;
            ProbeState state = ReadSensors(out double[,] T, out double[,] rH);
            if (state.isError)
                return new ProbeMeasureValueTMHex(state, rows, cols);

            int n = (int)(rows * cols);
            var z = new double[n];
            var t = new double[n];
            var c = new double[n];
            int k = 0;
            for (int row = 0; row < rows; row++)
            {
                for (int col = 0; col < cols; col++, k++)
                {
                    if (_zero != null)
                    {
                        T[row, col] -= _zero.Toffs[row, col];
                        rH[row, col] -= _zero.rHoffs[row, col];
                    }
                    z[k] = _calibration.dist[row, col];
                    t[k] = T[row, col];
                    c[k] = sTEWL.Rh2Concentration(T[row, col], rH[row, col]);
                }
            }

            // Lines p[0] + p[1] * z; sensors the robust fit rejects (e.g. a broken one) drop out.
            HuberKEstimator.RobustPolyFit(z, c, 1, out bool[] valid, out double[] pc, out double sigma, out double[] _);
            HuberKEstimator.RobustPolyFit(z, t, 1, out bool[] _, out double[] pt, out double _, out double[] _);

            // Sensor distances are measured from the evaluation position (z = 0).
            double zSkin = -_calibration.EvaluationPosition;
            double zAmbient = _calibration.Length - _calibration.EvaluationPosition;
            double tSkin = pt[0] + pt[1] * zSkin;
            double tAmbient = pt[0] + pt[1] * zAmbient;
            double cSkin = pc[0] + pc[1] * zSkin;
            double cAmbient = pc[0] + pc[1] * zAmbient;

            double d = sTEWL.DiffusionCoefficientH2OAir(pt[0]);
            double tewl = -d * pc[1] * 3600;
            double[] zValid = z.Where((v, i) => valid[i]).ToArray();
            double zMean = zValid.Average();
            double tewlErr = d * 3600 * sigma / Math.Sqrt(zValid.Sum(v => (v - zMean) * (v - zMean)));
            // Same filter as the other Tewameters: a TEWL above 650 is reported as 0.
            if (tewl > 650) { tewl = 0; }

            // Heat losses in W/m²: conduction along the temperature profile, and evaporation.
            double tehl = -AirThermalConductivity * pt[1];
            double tehlwl = tewl / 3600 * LatentHeatH2O;

            return new ProbeMeasureValueTMHex(state, rows, cols, T, rH, tewl, tewlErr, tehl, tehlwl, cSkin, cAmbient,
                100 * cSkin / sTEWL.Rh2Concentration(tSkin, 100), 100 * cAmbient / sTEWL.Rh2Concentration(tAmbient, 100),
                tSkin, tAmbient);
        }

        public ProbeState WriteCalibrationOffset()
        {
            throw new NotSupportedException();
        }

        protected override string ErrorMessage(int code)
        {
            if (code == 11) return StringTable.Text389();
            else if (code == 12) return StringTable.Text390();
            else if (code == 13) return StringTable.Text346();
            else if (code == 14) return StringTable.Text347();
            return base.ErrorMessage(code);
        }

        /// <summary>
        /// Reads the geometry calibration and the zero offsets from the probe once. Without a
        /// geometry calibration no TEWL can be computed; a probe never zeroed is used without
        /// offsets.
        /// </summary>
        private void LoadCalibration()
        {
            if (_calibration != null)
                return;
            byte[] cal = ReadBlock(CalibrationBlock);
            if (cal == null)
                throw new TewameterHexNotCalibratedException("The probe holds no readable calibration data.");
            _calibration = ProbeCalibrationTMHex.ProbeCalibrationTMHexFromBinary(cal);
            byte[] zero = ReadBlock(ZeroOffsetBlock);
            _zero = zero == null ? null : ProbeZeroTM300.ProbeZeroTM300FromBinary(zero);
        }

        /// <summary>
        /// Reads one memory block in two steps, as SPFMonoBase.ReadCalibration does: its size
        /// (0xFFFF = empty), then its bytes. Returns null for an empty block or an error state.
        /// </summary>
        private byte[] ReadBlock(byte block)
        {
            byte[] cmd = { 0xB3, 0x02, block };
            byte[] ar = GetPort().DoCommand(cmd.Length + 3, cmd);
            ushort size = BitConverter.ToUInt16(ar, cmd.Length + 1);
            if (new ProbeState(ar[cmd.Length]).isError || size == 0xFFFF)
                return null;

            cmd = new byte[] { 0xB3, 0x03, block };
            ar = GetPort().DoCommand(cmd.Length + 1 + size, cmd);
            if (new ProbeState(ar[cmd.Length]).isError)
                return null;
            return ar.Skip(cmd.Length + 1).ToArray();
        }

        /// <summary>
        /// Reads the raw matrix: echo, state, then T and rH of each sensor as
        /// two-byte hundredths, column by column like the calibration blocks.
        /// </summary>
        private ProbeState ReadSensors(out double[,] T, out double[,] rH)
        {
            uint rows = _calibration.nRows;
            uint cols = _calibration.nCols;
            T = new double[rows, cols];
            rH = new double[rows, cols];
            byte[] ba = GetPort().DoCommand(2 + 4 * (int)(rows * cols), new byte[] { 0xB1 });
            int i = 2;
            for (int col = 0; col < cols; col++)
            {
                for (int row = 0; row < rows; row++, i += 4)
                {
                    T[row, col] = Util.IntFromTwoByte(ba[i], ba[i + 1]) / 100.0;
                    rH[row, col] = Util.IntFromTwoByte(ba[i + 2], ba[i + 3]) / 100.0;
                }
            }
            return new ProbeState(ba[1]);
        }
    }
}
