/*
 * Code-behind for a dialog window that lets the user select a capture container; clicking a button
 * passes that button's container to the dialog's view model.
 */
using JALDATIX.Wpf.UI.Controls;
using JALDATIX.Wpf.UI.Handy.Mvx.Windows;
using CALLAREL.Standard.ViewModels;
using CALLAREL.Standard.ViewModels.Container;
using System.Windows;

namespace CALLAREL.Wpf.Views.Dialogs;

/// <summary>
/// Interaktionslogik für VisiofaceCaptureCopySelectionDialogView.xaml
/// </summary>
public partial class VisiofaceCaptureCopySelectionDialogView : HandyMvxDialogWindow
{
    public VisiofaceCaptureCopySelectionDialogView()
    {
        InitializeComponent();
    }

    private void BasicContentButton_Click(object sender, RoutedEventArgs e)
    {
        // Does nothing unless the view model, the sender and the sender's DataContext all have the
        // expected types; the clicked element's DataContext supplies the container.
        if (ViewModel is VisiofaceCaptureCopySelectionDialogViewModel model)
        {
            if (sender is FrameworkElement element)
            {
                if (element.DataContext is VisiofaceCaptureContainer container)
                {
                    model.Accept(container);
                }
            }
        }
    }
}
