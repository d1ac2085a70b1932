using System;

namespace GenericVisioFace
{
    /// <summary>
    /// Raises LogEvent to every subscriber. With no subscriber attached, log lines are dropped
    /// without error.
    /// </summary>
    public class Logger
    {
        /// <summary>
        /// LogEvent is used to get effective logging, to supply lines of log to your subscribers (listeners)
        /// </summary>
        public event EventHandler<LogEventArgs> LogEvent;

        /// <summary>
        /// we use this to trigger the multiple listeners by passing an arg
        /// </summary>
        public void Log(LogEventArgs e)
        {
            if (LogEvent != null)
            {
                // Note: we take no more responsibility for the consequences of what the Listener now does...
                // that is, all listeners will be triggered by this single line of Send
                LogEvent(this, e);
            }
        }
        /// <summary>
        /// Appends Environment.NewLine so a listener can write the message exactly as it arrives.
        /// </summary>
        public void Logline(string message)
        {
            if (LogEvent != null)
            {
                // Note: we take no more responsibility for the consequences of what the Listener now does...
                // that is, all listeners will be triggered by this single line of Send

                LogEvent(this, new LogEventArgs() { message = message + Environment.NewLine });
            }
        }

        /// <summary>
        /// The newline is added to the format before String.Format runs, so any literal brace in
        /// the format text must be doubled.
        /// </summary>
        public void Logline(string format, params object[] args)
        {
            if (LogEvent != null)
            {
                // Note: we take no more responsibility for the consequences of what the Listener now does...
                // that is, all listeners will be triggered by this single line of Send

                LogEvent(this, new LogEventArgs() { message = String.Format(format + Environment.NewLine, args) });
            }
        }

        /// <summary>
        /// A single shared instance; SdkInit attaches its console listener here.
        /// </summary>
        public static Logger Inst = new Logger();

        /// <summary>
        /// this can help pass the data to the listener, our subscriber
        /// </summary>
        public class LogEventArgs : EventArgs
        {
            private string _message;
            public string message
            {
                get
                {
                    return _message;
                }
                set
                {
                    _message = value;
                }
            }
        }
    }
}
