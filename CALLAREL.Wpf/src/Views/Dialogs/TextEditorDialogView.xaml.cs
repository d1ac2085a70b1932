/*
 * Dialog window code-behind on the non-generic HandyMvxDialogWindow base; its constructor only
 * loads the XAML markup.
 */
using System.Windows;
using JALDATIX.Wpf.UI.Handy.Mvx.Windows;

namespace CALLAREL.Wpf.Views.Dialogs
{
    public partial class TextEditorDialogView : HandyMvxDialogWindow
    {
        public TextEditorDialogView()
        {
            InitializeComponent();
        }
    }
}
