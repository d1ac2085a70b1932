/*
 * Holds the outcome of a probe calibration: decoded values, a state, a message and the raw reply
 * bytes, which are reachable only inside the assembly.
 */
namespace JALDATIX
{
    public class ProbeCalibrationResult
    {
        #region Properties
        private byte[] _calibrationRawData;
        public double[] Values { get; internal set; }
        public ProbeState State { get; internal set; }
        public string Message { get; internal set; }

        internal byte[] GetRawBytes()
        {
            return _calibrationRawData;
        }

        internal void SetRawBytes(byte[] rawBytes)
        {
            // The array is kept by reference, so GetRawBytes returns the same instance that was
            // passed in.
            _calibrationRawData = rawBytes;
        }
        #endregion

        #region Ctor
        internal ProbeCalibrationResult(params double[] values)
        {
            Values = values;
        }
        #endregion

    }
}
