/*
 * Code-behind for a dialog window; its constructor only loads the layout declared in XAML.
 */
using JALDATIX.Wpf.UI.Handy.Mvx.Windows;

namespace CALLAREL.Wpf.Views.Dialogs
{
    public partial class TransferItemsSelectionDialogView : HandyMvxDialogWindow
    {
        public TransferItemsSelectionDialogView()
        {
            InitializeComponent();
        }
    }
}
