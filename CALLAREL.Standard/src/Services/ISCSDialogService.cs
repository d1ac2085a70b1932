/*
 * Controls a busy dialog. ShowBusyDialog opens it, with an optional title, subtext, progress,
 * cancel command and cancellation source. The Update methods change the title, subtext or
 * progress, and CloseBusyDialog closes it.
 */
namespace CALLAREL.Standard.Services
{
    using System.Threading;
    using System.Windows.Input;

    public interface ISCSDialogService
    {
        void ShowBusyDialog(
            string? title = null,
            string? subtext = null,
            double? progressPercentage = null,
            ICommand? cancelCommand = null,
            CancellationTokenSource? cancellationTokenSource = null);

        void CloseBusyDialog();

        void UpdateBusyDialogTitle(string title);

        void UpdateBusyDialogSubtext(string subtext);

        void UpdateBusyDialogProgress(double progressPercentage);
    }
}
