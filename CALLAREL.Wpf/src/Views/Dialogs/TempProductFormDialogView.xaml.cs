/*
 * Code-behind for a dialog window typed to TempProductFormDialogViewModel; its constructor only
 * loads the layout defined in XAML.
 */
using System.Windows;
using JALDATIX.Wpf.UI.Handy.Mvx.Windows;
using CALLAREL.Standard.ViewModels;

namespace CALLAREL.Wpf.Views.Dialogs
{
    public partial class TempProductFormDialogView : HandyMvxDialogWindow<TempProductFormDialogViewModel>
    {
        public TempProductFormDialogView()
        {
            InitializeComponent();
        }
    }
}
