/*
 * Dialog window code-behind with no logic of its own beyond loading its XAML layout.
 */
using JALDATIX.Wpf.UI.Handy.Mvx.Windows;

namespace CALLAREL.Wpf.Views.Dialogs
{
    public partial class TransferProfileSelectionDialogView : HandyMvxDialogWindow
    {
        public TransferProfileSelectionDialogView()
        {
            InitializeComponent();
        }
    }
}
