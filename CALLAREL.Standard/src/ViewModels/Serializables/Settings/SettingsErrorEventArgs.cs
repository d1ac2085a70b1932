namespace CALLAREL.Standard.ViewModels.Serializables.Settings;

/// <summary>
/// Carries the validation error a settings section reports through its ErrorEvent.
/// </summary>
public class SettingsErrorEventArgs : EventArgs
{

    #region Property

    /// <summary>
    /// Gets a value of type <see cref="SettingsErrorType"/>, indicating the error in the setting.
    /// </summary>
    /// <value>
    /// The error.
    /// </value>
    public SettingsErrorType Error { get; private set; }

    #endregion

    #region Constructor

    /// <summary>
    /// Initializes a new instance of the <see cref="SettingsErrorEventArgs"/> class.
    /// </summary>
    /// <param name="error">The error.</param>
    public SettingsErrorEventArgs(SettingsErrorType error)
    {

        // Set once here; the private setter keeps it fixed for the handlers that read it.
        Error = error;

    }

    #endregion

}
