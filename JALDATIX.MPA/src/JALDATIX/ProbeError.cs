/*
 * Pairs a device error code with its message. Both are set through the internal constructor and
 * are read-only outside the assembly.
 */
using App.Resources;


namespace JALDATIX
{
    public class ProbeError
    {
        #region properties

        #region ErrorCode
        private byte _errorCode;
        public byte ErrorCode
        {
            get { return _errorCode; }
            internal set { _errorCode = value; }
        }
        #endregion

        #region ErrorMessage
        private string _errorMessage;
        public string ErrorMessage
        {
            get { return _errorMessage; }
            internal set { _errorMessage = value; }
        }
        #endregion

        #endregion

        #region ctor
        internal ProbeError(byte errorCode, string errorMessage)
        {
            ErrorCode = errorCode;
            ErrorMessage = errorMessage;
        }
        #endregion

        #region override ToString
        public override string ToString()
        {
            // When the message is null or empty, ToString falls back to StringTable.Text075
            // formatted with the numeric code.
            if (!string.IsNullOrEmpty(ErrorMessage))
                return ErrorMessage;
            else
                return string.Format(StringTable.Text075(), ErrorCode);
        }
        #endregion
    }

}
