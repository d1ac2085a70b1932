/*
 * Holds an error code with an optional message and renders them as text, preferring the message
 * and otherwise formatting the code through a string-table text.
 */
using App.Resources;


namespace JALDATIX
{
    public class CutoDualError
    {
        private CutoDualErrorCode errorCode;
        private string errorMessage;


        public CutoDualErrorCode ErrorCode
        {
            get { return errorCode; }
            // Only code in this assembly can change the code; the message stays publicly settable.
            internal set { errorCode = value; }
        }

        public string ErrorMessage
        {
            get { return errorMessage; }
            set { errorMessage = value; }
        }

        internal CutoDualError(CutoDualErrorCode errorCode, string errorMessage)
        {
            ErrorCode = errorCode;
            ErrorMessage = errorMessage;
        }

        public override string ToString()
        {
            // A null or empty message falls back to inserting the code into the string-table
            // format.
            if (!string.IsNullOrEmpty(ErrorMessage))
                return ErrorMessage;
            else
                return string.Format(StringTable.Text075(), ErrorCode);
        }
    }
}
