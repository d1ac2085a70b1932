/*
 * Shows a single busy dialog while a task runs and closes it when the task finishes or throws.
 * Showing and closing are both run on the main thread through the dispatcher. The dialog and its
 * view are kept in fields, so a repeated show only updates the options instead of opening a second
 * dialog. Closing clears both fields, so the next show builds a fresh view.
 */
using System;
using System.Threading.Tasks;
using JALDATIX.Standard.Services;
using JALDATIX.Wpf.UI.Handy.Controls;
using JALDATIX.Wpf.UI.Mvx.Views;
using Localization;
using MvvmCross.Base;

namespace JALDATIX.Wpf.UI.Handy.Mvx.Services;

public class DialogService : IDialogService
{
    private Dialog? _busyDialog;
    private BusyDialogView? _busyDialogView;
    private readonly IMvxMainThreadAsyncDispatcher _dispatcher;

    public DialogService(IMvxMainThreadAsyncDispatcher dispatcher)
    {
        _dispatcher = dispatcher ?? throw new ArgumentNullException(nameof(dispatcher));
    }
    
    public Task TaskWithBusyDialog(Task task, string title)
    {
        return TaskWithBusyDialog(task, BusyDialogOptions.FromTitle(title));
    }

    public async Task TaskWithBusyDialog(Task task, BusyDialogOptions? options = null)
    {
        ShowBusyDialog(options);
        try
        {
            // ConfigureAwait(false) means the finally block may run off the main thread, which is
            // why CloseBusyDialog dispatches.
            await task.ConfigureAwait(false);
        }
        finally
        {
            CloseBusyDialog();
        }
    }
    
    public Task<T> TaskWithBusyDialog<T>(Task<T> task, string title)
    {
        return this.TaskWithBusyDialog(task, BusyDialogOptions.FromTitle(title));
    }
    
    public async Task<T> TaskWithBusyDialog<T>(Task<T> task, BusyDialogOptions? options = null)
    {
        ShowBusyDialog(options);
        try
        {
            return await task.ConfigureAwait(false);
        }
        finally
        {
            CloseBusyDialog();
        }
    }

    public void ShowBusyDialog(string title)
    {
        ShowBusyDialog(BusyDialogOptions.FromTitle(title));
    }

    public void ShowBusyDialog(BusyDialogOptions? options = null)
    {
        RunOnMainThread(() => { ShowBusyDialogInternal(options); });
    }

    /// <summary>
    /// Runs the action inline when already on the main thread; otherwise it queues the action on
    /// the dispatcher, and callers return without waiting for it.
    /// </summary>
    private async void RunOnMainThread(Action action)
    {
        if (_dispatcher.IsOnMainThread)
            action();
        else
            await _dispatcher.ExecuteOnMainThreadAsync(action);
    }

    private void ShowBusyDialogInternal(BusyDialogOptions? options = null)
    {
        if (_busyDialogView == null)
        {
            _busyDialogView = new BusyDialogView(options);
        }
        else
        {
            _busyDialogView.SetOptions(options);
        }

        // A dialog that is already open stays as it is; its view picked up the new options above.
        if(_busyDialog == null)
        {
            _busyDialog = Dialog.Show(_busyDialogView, StringTable.GetText6()); 
        }
    }
    
    public void CloseBusyDialog()
    {
        RunOnMainThread(CloseBusyDialogInternal);
    }

    private void CloseBusyDialogInternal()
    {
        // Does nothing when no dialog is open or it is already closed, so extra close calls are
        // harmless.
        if (_busyDialog != null && !_busyDialog.IsClosed && _busyDialogView != null)
        {
            _busyDialog.Close();
            _busyDialog = null;
            _busyDialogView = null;
        }
    }
}
