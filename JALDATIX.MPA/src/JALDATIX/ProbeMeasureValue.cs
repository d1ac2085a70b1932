/*
 * Carries one probe reading: the decoded state plus the numbers, in the order each probe's
 * ReadMeasureValue passes them.
 */
namespace JALDATIX
{
    public class ProbeMeasureValue
    {
        #region Properties
        private double[] _value;
        private ProbeState _pState;

        public double[] Value {
            get { return _value; }
            internal set { _value = value; }
        }

        public ProbeState State {
            get { return _pState; }
            internal set { _pState = value; }
        } 
        #endregion

        #region Ctor
        /// <summary>
        /// Because of params, a call with no values gives an empty array, and a passed double[] is
        /// stored as that same array.
        /// </summary>
        internal ProbeMeasureValue(ProbeState state, params double[] value)
        {
            this.Value = value;
            this.State = state;
        }
        #endregion
    }
}
