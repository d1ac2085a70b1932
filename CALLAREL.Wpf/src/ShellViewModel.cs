using MvvmCross.ViewModels;

namespace CALLAREL.Wpf
{
    /// <summary>
    /// The view model of the shell window, the host the content views are shown in.
    /// </summary>
    public class ShellViewModel : MvxViewModel
    {
    }
}
