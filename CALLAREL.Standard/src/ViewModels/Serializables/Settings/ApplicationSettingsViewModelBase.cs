namespace CALLAREL.Standard.ViewModels.Serializables.Settings;

/// <summary>
/// Wraps one settings section for editing and reports edits and validation errors to the settings
/// screen.
/// </summary>
public abstract class ApplicationSettingsViewModelBase:MvxViewModel
{

    #region Event

    /// <summary>
    /// Occurs when [is changed changed].
    /// </summary>
    public event EventHandler IsChangedChanged;

    /// <summary>
    /// Delegate for the error event
    /// </summary>
    public event EventHandler<SettingsErrorEventArgs> ErrorEvent;

    #endregion

    #region Properties

    /// <summary>
    /// Gets or sets a value indicating whether this instance is changed.
    /// </summary>
    /// <value><c>true</c> if this instance is changed; otherwise, <c>false</c>.</value>
    public bool IsChanged { get; set; }

    #endregion

    #region Protected Abstract

    /// <summary>
    /// Gets the settings.
    /// </summary>
    /// <value>The settings.</value>
    public abstract ApplicationSettingsBase Settings { get; protected set; }

    #endregion

    #region Constructor

    /// <summary>
    /// Initializes a new instance of the <see cref="ApplicationSettingsViewModelBase"/> class.
    /// </summary>
    protected ApplicationSettingsViewModelBase(ApplicationSettingsBase applicationSettings) : base()
    {

        Settings = applicationSettings;
        // Any property change marks the section changed, IsChanged itself included; IsChanged is
        // never reset here, so a fresh instance is the only way to clear it.
        PropertyChanged += (_, _) => { IsChanged = true; };

    }

    #endregion

}
