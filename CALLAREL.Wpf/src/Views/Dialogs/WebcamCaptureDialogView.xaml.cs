/*
 * Code-behind for the webcam capture dialog window, which only loads its XAML-defined content when
 * constructed.
 */
using JALDATIX.Wpf.UI.Handy.Mvx.Windows;
namespace CALLAREL.Wpf.Views.Dialogs;

/// <summary>
/// Interaktionslogik für WebcamCaptureDialogView.xaml
/// </summary>
public partial class WebcamCaptureDialogView : HandyMvxDialogWindow
{
    public WebcamCaptureDialogView()
    {
        InitializeComponent();
    }
}
