/*
 * Constructs the camera capture dialog, a Handy MVX dialog window, from its XAML markup.
 */
using JALDATIX.Wpf.UI.Handy.Mvx.Windows;

namespace CALLAREL.Wpf.Views.Dialogs
{
    public partial class CameraCaptureDialogView : HandyMvxDialogWindow
    {
        public CameraCaptureDialogView()
        {
            InitializeComponent();
        }
    }
}
