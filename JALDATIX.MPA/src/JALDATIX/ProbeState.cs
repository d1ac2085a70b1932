/*
 * Decodes a probe's status byte into flags. The byte is fixed at construction, and each flag
 * re-reads it through Util.IsBitSet.
 */
using App.Resources;

namespace JALDATIX
{
    public class ProbeState
    {
        #region Properties

        private byte _stateByte;
        public byte StateByte
        {
            get { return _stateByte; }
            private set { _stateByte = value; }
        }

        /// <summary>
        /// The flags use bit positions 0, 1, 2, 3, 5 and 6, and positions 4 and 7 have no property.
        /// </summary>
        public bool isReedswitchActiv
        {
            get { return Util.IsBitSet(StateByte, 0); }
        }

        public bool isPosChangeReedswitch
        {
            get { return Util.IsBitSet(StateByte, 1); }
        }

        public bool isMeasurementOK
        {
            get { return Util.IsBitSet(StateByte, 2); }
        }

        public bool isSebumTimerFlag
        {
            get { return Util.IsBitSet(StateByte, 3); }
        }

        public bool isCalibrationMode
        {
            get { return Util.IsBitSet(StateByte, 5); }
        }

        public bool isError
        {
            get { return Util.IsBitSet(StateByte, 6); }
        }
        #endregion

        #region ctor
        public ProbeState(byte StateByte)
        {
            this.StateByte = StateByte;
        }
        #endregion

        #region override ToString
        public override string ToString()
        {
            // Formats only four flags, each as 1 or 0, in the order reed switch, position change,
            // error, measurement OK. The sebum timer and calibration-mode flags are left out.
            return string.Format(StringTable.Text076(),
                                 isReedswitchActiv == true ? 1 : 0,
                                 isPosChangeReedswitch == true ? 1 : 0,
                                 isError == true ? 1 : 0,
                                 isMeasurementOK == true ? 1 : 0);
        }
        #endregion

    }
}
