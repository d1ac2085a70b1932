using MvvmCross.Platforms.Wpf.Views;

namespace CALLAREL.Wpf
{
    /// <summary>
    /// The main window: once initialised it runs the setup, and the views are shown as its content.
    /// </summary>
    public partial class ShellWindow : MvxWindow
    {
        public ShellWindow()
        {
            InitializeComponent();
            ViewModel = new ShellViewModel();
        }
    }
}
