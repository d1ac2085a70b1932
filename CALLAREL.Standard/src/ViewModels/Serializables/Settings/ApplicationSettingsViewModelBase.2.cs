/*
 * Keeps an editable settings object next to a deep-copied backup, so a settings screen can tell
 * whether anything changed, undo to the backup or reset to defaults. Derived view models call
 * OnSettingsValueChanged after an edit, which recomputes IsChanged by comparing Settings with
 * Backup and then raises SettingsValueChanged. After UpdateBackup, later comparisons start from
 * the current values. The generic subclass fixes the concrete settings type and supplies its
 * defaults.
 */
using CALLAREL.DataModel.Serializables.Settings.Base;
using System.Windows.Input;
using JALDATIX.Standard.Classes;
using JALDATIX.Standard.Commands;
using JALDATIX.Standard.Extensions;
using CALLAREL.DataModel.Serializables.Settings;
using CALLAREL.Standard.Definitions.Enums;
using CALLAREL.Standard.Helpers;
using CALLAREL.Localization;
namespace CALLAREL.Standard.ViewModels.Serializables.Settings;
public abstract class ApplicationSettingsViewModelBase: Notifier, IEquatable<ApplicationSettingsViewModelBase>
{
    #region Events
    public event EventHandler? DefaultRestoredEvent;
    public event EventHandler? BackupRestoredEvent;
    public event EventHandler? SettingsValueChanged;
    public event EventHandler? IsChangedChanged;
    public event EventHandler<SettingsErrorEventArgs>? ErrorEvent;
    #endregion
    #region Properties
    public ApplicationSettingsBase Settings { get; internal set; }
    public ApplicationSettingsBase Backup { get; internal set; }
    private bool _isChanged = false;
    public bool IsChanged
    {
        get => _isChanged;
        set
        {
            // Set through SetPropertyWhenChanged, so OnIsChangedChanged runs only when the flag
            // actually flips, not on every comparison.
            if (SetPropertyWhenChanged(ref _isChanged, value))
            {
                OnIsChangedChanged();
            }
        }
    }
    #endregion
    #region Constructor
    public ApplicationSettingsViewModelBase(ApplicationSettingsBase settings)
    {
        this.Settings = settings;
        // The backup is a separate deep copy, so edits made through Settings do not alter it until
        // UpdateBackup.
        this.Backup = settings.DeepCopy();
    }
    #endregion
    public ICommand RestoreBackupCommand
    {
        get
        {
            // The command passes false, so restoring through it skips the confirmation dialog.
            return new CKCommand(() => RestoreBackup(false));
        }
    }

    public async void RestoreBackup(bool securityQuestion)
    {
        // When securityQuestion is false the || short-circuits and no dialog is shown; otherwise
        // the user's answer decides.
        var result = !securityQuestion || await DialogHelper.PerformYesNoDialogAsync(StatusMessages.Text_UndoChangesQuestion);
        if (result)
        {
            // Settings receives a fresh copy rather than Backup itself, so later edits cannot
            // reach the backup.
            Settings = Backup.DeepCopy();
            CheckIsChanged();
            BackupRestored();
        }
    }
    public void UpdateBackup()
    {
        Backup = Settings.DeepCopy();
        // IsChanged is cleared directly instead of through CheckIsChanged, since Backup was just
        // copied from Settings.
        IsChanged = false;
    }
    public ICommand ResetToDefaultCommand
    {
        get
        {
            return new CKCommand(ResetToDefault);
        }
    }
    public async void ResetToDefault()
    {
        // Unlike RestoreBackup, a reset always asks for confirmation first.
        var result = await DialogHelper.PerformYesNoDialogAsync(StatusMessages.Text_QuestionResetSettingsDefault);
        if (result)
        {
            var defaultSettings = GetDefaultSettings();
            Settings = defaultSettings;
            // Compared against the unchanged backup, so if the defaults differ from it IsChanged
            // stays true until UpdateBackup.
            CheckIsChanged();
            DefaultRestored();
        }
    }
    protected abstract ApplicationSettingsBase GetDefaultSettings();
    /// <summary>
    /// Raises the specific event, then a change notification for all properties because the whole
    /// Settings object was replaced; an override that skips the base call loses both.
    /// </summary>
    protected virtual void BackupRestored()
    {
        OnBackupRestoredEvent();
        base.RaiseAllPropertiesChanged();
    }
    protected virtual void DefaultRestored()
    {
        OnDefaultRestoredEvent();
        RaiseAllPropertiesChanged();
    }
    public void CheckIsChanged()
    {
        IsChanged = !Settings.Equals(this.Backup);
    }
    /// <summary>
    /// Recomputes IsChanged before SettingsValueChanged listeners run, so they see the current
    /// flag.
    /// </summary>
    protected void OnSettingsValueChanged()
    {
        this.CheckIsChanged();
        SettingsValueChanged?.Invoke(this, EventArgs.Empty);
    }
    protected void OnDefaultRestoredEvent()
    {
        DefaultRestoredEvent?.Invoke(this, EventArgs.Empty);
    }
    protected void OnBackupRestoredEvent()
    {
        BackupRestoredEvent?.Invoke(this, EventArgs.Empty);
    }
    protected void OnIsChangedChanged()
    {
        IsChangedChanged?.Invoke(this, EventArgs.Empty);
    }
    protected void OnErrorEvent(SettingsError error)
    {
        ErrorEvent?.Invoke(this, new(error));
    }
    #region IEquatable Implemtation
    /// <summary>
    /// Two view models are equal when their Settings are equal; Backup and IsChanged are not
    /// compared.
    /// </summary>
    public bool Equals(ApplicationSettingsViewModelBase other)
    {
        return this.Settings.Equals(other.Settings);
    }
    #endregion
}
public abstract class ApplicationSettingsViewModelBase<TSettings>: ApplicationSettingsViewModelBase, IEquatable<ApplicationSettingsViewModelBase<TSettings>>
where TSettings: ApplicationSettingsBase, IEquatable<TSettings>
{
    #region Constructor
    public ApplicationSettingsViewModelBase(TSettings settings): base(settings)
    {
    }
    #endregion
    /// <summary>
    /// Hides the base property with a typed view; the cast throws InvalidCastException if the base
    /// holds another ApplicationSettingsBase type.
    /// </summary>
    public new TSettings Settings => (TSettings)base.Settings;
    #region Method Implementations
    protected override ApplicationSettingsBase GetDefaultSettings()
    {
        return SettingsHelper.GetDefaultSettings<TSettings>();
    }
    public bool Equals(ApplicationSettingsViewModelBase<TSettings> other)
    {
        return this.Settings.Equals(other.Settings);
    }
    public abstract void ReplaceSettings(TSettings other);
    #endregion
}
