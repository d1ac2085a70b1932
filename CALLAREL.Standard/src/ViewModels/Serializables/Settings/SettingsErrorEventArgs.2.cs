using CALLAREL.Standard.Definitions.Enums;
using System;

namespace CALLAREL.Standard.ViewModels.Serializables.Settings
{
    /// <summary>
    /// Event arguments of a <see cref="SettingsError"/> event.
    /// </summary>
    public class SettingsErrorEventArgs : EventArgs
    {
        /// <summary>
        /// Error.
        /// </summary>
        private SettingsError _error;

        /// <summary>
        /// Error.
        /// </summary>
        public SettingsError Error
        {
            get => _error;
            set => _error = value;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SettingsErrorEventArgs"/> class.
        /// </summary>
        /// <param name="error">Error</param>
        public SettingsErrorEventArgs(SettingsError error)
        {
            // The Error setter is public, so the value given here is only the initial one and can
            // be changed after the arguments are created.
            Error = error;
        }
    }
}
