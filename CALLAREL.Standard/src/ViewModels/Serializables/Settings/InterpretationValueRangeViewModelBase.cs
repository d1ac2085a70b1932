/*
 * Base for range editors that hold the live list of value ranges alongside a backup taken at
 * construction, and track whether the live bounds still match that backup. Derived editors call
 * OnRangeChanged after each edit, which recomputes IsChanged and raises RangeChanged;
 * IsChangedChanged fires only when that flag flips. RestoreBackup copies the backup bounds back by
 * index, while CopyValues only raises CopyValuesRequest for a listener to act on.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using JALDATIX.Standard.Classes;
using JALDATIX.Standard.Commands;
using JALDATIX.Standard.Extensions;
using CALLAREL.DataModel.Serializables.MeasurementInterpretation;
using JALDATIX.Standard.Helpers;

namespace CALLAREL.Standard.ViewModels.Serializables.Settings;

public abstract class InterpretationValueRangeViewModelBase : Notifier
{
    public event EventHandler RangeChanged;
    public event EventHandler IsChangedChanged;
    public event EventHandler CopyValuesRequest;

    private List<InterpretationValueRange> _backupValueRanges;
    public List<InterpretationValueRange> BackupValueRanges
    {
        get => _backupValueRanges;
        set => SetProperty(ref _backupValueRanges, value);
    }

    private List<InterpretationValueRange> _valueRanges;
    public List<InterpretationValueRange> ValueRanges
    {
        get => _valueRanges;
        set => SetProperty(ref _valueRanges, value);
    }

    private bool _isChanged;
    public bool IsChanged
    {
        get => _isChanged;
        set
        {
            // The event is raised only when SetPropertyWhenChanged reports a new value, so edits
            // that leave the changed state as it was do not fire it.
            if (SetPropertyWhenChanged(ref _isChanged, value))
                OnIsChangedChanged();
        }
    }

    public ICommand RestoreBackupCommand => new CKCommand(RestoreBackup);
    public void RestoreBackup()
    {
        // The backup's bounds are written into the live ranges, which the derived editors and the
        // stored configuration share; the backup itself is never handed out, so later edits
        // cannot alter it.
        for (int i = 0; i < ValueRanges.Count; i++)
        {
            // Each live range is paired with the backup entry at the same index.
            ValueRanges[i].Minimum = BackupValueRanges[i].Minimum;
            ValueRanges[i].Maximum = BackupValueRanges[i].Maximum;
        }
        // Restoring recomputes IsChanged instead of forcing it to false, and RangeChanged is not
        // raised on this path.
        CheckIfHasChanged();
        BackupRestored();
    }

    public ICommand CopyValuesCommand => new CKCommand(CopyValues);
    public void CopyValues()
    {
        OnCopyValuesRequest();
    }

    public abstract double Minimum
    {
        get;
    }
    public abstract double Maximum
    {
        get;
    }

    public abstract void CopyValuesFrom(InterpretationValueRangeViewModelBase other);

    protected virtual void BackupRestored()
    {
        // Derived editors expose properties computed from the ranges, such as separator values, so
        // every property is re-announced.
        RaiseAllPropertiesChanged();
    }

    public InterpretationValueRangeViewModelBase(List<InterpretationValueRange> valueRanges)
    {
        ValueRanges = valueRanges;
        BackupValueRanges = valueRanges.DeepCopy();
    }

    private void CheckIfHasChanged()
    {
        // Comparing contents means that moving a separator away and back again clears IsChanged.
        IsChanged = !EnumerableHelper.CheckIfEqualContent(ValueRanges, BackupValueRanges);
    }



    protected void OnRangeChanged()
    {
        // This is recomputed before RangeChanged fires, so handlers read an up-to-date IsChanged.
        CheckIfHasChanged();
        RangeChanged?.Invoke(this, EventArgs.Empty);
    }
    protected void OnIsChangedChanged()
    {
        IsChangedChanged?.Invoke(this, EventArgs.Empty);
    }
    protected void OnCopyValuesRequest()
    {
        CopyValuesRequest?.Invoke(this, EventArgs.Empty);
    }
}
