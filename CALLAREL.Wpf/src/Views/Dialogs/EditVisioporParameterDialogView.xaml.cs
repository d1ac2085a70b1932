/*
 * Constructs the EditVisioporParameter dialog, a Handy MVX dialog window, from its XAML markup.
 */
using JALDATIX.Wpf.UI.Handy.Mvx.Windows;

namespace CALLAREL.Wpf.Views.Dialogs
{
    public partial class EditVisioporParameterDialogView : HandyMvxDialogWindow
    {
        public EditVisioporParameterDialogView()
        {
            InitializeComponent();
        }
    }
}
