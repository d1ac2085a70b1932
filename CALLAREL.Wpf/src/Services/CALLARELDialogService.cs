/*
 * Shows, updates and closes one busy dialog that hosts a BusyDialogControl. Each public call runs
 * on the main thread through the MvvmCross dispatcher, which is fetched from the IoC container the
 * first time it is needed. The shared state is _dialog and _busyDialogControl. ShowBusyDialog
 * creates them only when they are absent, the update methods change the control only while it
 * exists, and CloseBusyDialog closes the open dialog and clears both. A second ShowBusyDialog
 * while one is open keeps the existing dialog and ignores the new arguments.
 */
using JALDATIX.Wpf.UI.Handy.Controls;
using MvvmCross.Base;
using CALLAREL.Standard.Services;
using CALLAREL.Wpf.Controls;
using System.Threading;
using System.Windows.Controls;
using System.Windows.Input;

namespace CALLAREL.Wpf.Services
{
    public class CALLARELDialogService : ISCSDialogService
    {
        #region Private members

        private Dialog _dialog;
        private BusyDialogControl _busyDialogControl;
        private IMvxMainThreadAsyncDispatcher _mvxMainThreadAsyncDispatcher;
        private CancellationToken? _cancellationToken;

        #endregion

        #region Helpers

        /// <summary>
        /// Tries the container only while the field is still null, so later calls reuse the
        /// dispatcher already resolved.
        /// </summary>
        private void EnsureDispatcher()
        {
            if (_mvxMainThreadAsyncDispatcher == null)
                MvvmCross.Mvx.IoCProvider.TryResolve(out _mvxMainThreadAsyncDispatcher);
        }

        private void EnsureDialogIsClosed()
        {
            // Closes only when both fields are set and the dialog is still open. Both fields are
            // then nulled so the next ShowBusyDialog builds a fresh control and dialog.
            if (_dialog != null && !_dialog.IsClosed && _busyDialogControl != null)
            {
                _dialog.Close();
                _dialog = null;
                _busyDialogControl = null;
            }
        }

        #endregion

        public async void CloseBusyDialog()
        {
            EnsureDispatcher();
            // A call from another thread is queued onto the main thread and awaited, because the
            // dialog is a UI element; a call already on the main thread runs inline.
            if (!_mvxMainThreadAsyncDispatcher.IsOnMainThread)
                await _mvxMainThreadAsyncDispatcher.ExecuteOnMainThreadAsync(EnsureDialogIsClosed);
            else
                EnsureDialogIsClosed();
        }

        public async void ShowBusyDialog(string title = null, string subtext = null, double? progressPercentage = null, ICommand cancelCommand = null, CancellationTokenSource cancellationTokenSource = null)
        {
            EnsureDispatcher();
            if (!_mvxMainThreadAsyncDispatcher.IsOnMainThread)
                await _mvxMainThreadAsyncDispatcher.ExecuteOnMainThreadAsync(() =>
                    EnsureDialogIsShown(title, subtext, progressPercentage, cancelCommand, cancellationTokenSource));
            else
                EnsureDialogIsShown(title, subtext, progressPercentage, cancelCommand, cancellationTokenSource);
        }

        private void EnsureDialogIsShown(string title = null, string subtext = null, double? progressPercentage = null, ICommand cancelCommand = null, CancellationTokenSource cancellationTokenSource = null)
        {
            // Each field gets its own null check, so a repeated show leaves the open dialog and
            // its text untouched.
            if (_busyDialogControl == null)
                _busyDialogControl = new(title, subtext, progressPercentage, cancelCommand, cancellationTokenSource);
            if (_dialog == null)
                _dialog = Dialog.Show(_busyDialogControl);
        }

        public async void UpdateBusyDialogTitle(string title)
        {
            EnsureDispatcher();
            if (!_mvxMainThreadAsyncDispatcher.IsOnMainThread)
                await _mvxMainThreadAsyncDispatcher.ExecuteOnMainThreadAsync(() =>
                {
                    // With no dialog shown, the title is dropped rather than kept for a later
                    // show.
                    if (_busyDialogControl != null)
                        _busyDialogControl.SetTitle(title);
                });
            else
            {
                if (_busyDialogControl != null)
                    _busyDialogControl.SetTitle(title);
            }
        }

        public void UpdateBusyDialogSubtext(string subtext)
        {
            EnsureDispatcher();
            // Unlike the title update, the queued work is not awaited, so off the main thread this
            // returns before the subtext changes.
            if (!_mvxMainThreadAsyncDispatcher.IsOnMainThread)
                _mvxMainThreadAsyncDispatcher.ExecuteOnMainThreadAsync(() =>
                {
                    if (_busyDialogControl != null)
                        _busyDialogControl.SetSubtext(subtext);
                });
            else
            {
                if (_busyDialogControl != null)
                    _busyDialogControl.SetSubtext(subtext);
            }
        }

        public void UpdateBusyDialogProgress(double progressPercentage)
        {
            EnsureDispatcher();
            // Follows the subtext pattern: off the main thread the progress value is queued
            // without waiting and is ignored when no control exists.
            if (!_mvxMainThreadAsyncDispatcher.IsOnMainThread)
                _mvxMainThreadAsyncDispatcher.ExecuteOnMainThreadAsync(() =>
                {
                    if (_busyDialogControl != null)
                        _busyDialogControl.SetProgressPercentage(progressPercentage);
                });
            else
            {
                if (_busyDialogControl != null)
                    _busyDialogControl.SetProgressPercentage(progressPercentage);
            }
        }
    }
}
