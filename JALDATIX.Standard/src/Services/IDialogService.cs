using System.Threading.Tasks;

namespace JALDATIX.Standard.Services
{
  /// <summary>
  /// Shows one busy dialog while work runs.
  /// </summary>
  public interface IDialogService
  {
    /// <summary>
    /// Shows the busy dialog until <paramref name="task"/> ends, also when it fails.
    /// </summary>
    Task TaskWithBusyDialog(Task task, string title);

    Task TaskWithBusyDialog(Task task, BusyDialogOptions options = null);

    Task<T> TaskWithBusyDialog<T>(Task<T> task, string title);

    Task<T> TaskWithBusyDialog<T>(Task<T> task, BusyDialogOptions options = null);

    void ShowBusyDialog(string title);

    void ShowBusyDialog(BusyDialogOptions options = null);

    void CloseBusyDialog();
  }
}
