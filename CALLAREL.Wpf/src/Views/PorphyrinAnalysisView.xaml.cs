/*
 * Code-behind for a non-modal analysis view presented inside the shell. It handles two UI details:
 * focusing the remark text box as it loads and closing the drawer menu on mouse release over the
 * clip border.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MvvmCross.Platforms.Wpf.Presenters.Attributes;
using MvvmCross.Platforms.Wpf.Views;
using CALLAREL.DataModel;
using CALLAREL.Standard.ViewModels;
using CALLAREL.Wpf.Controls;

namespace CALLAREL.Wpf.Views
{
    /// <summary>
    /// Interaction logic for PorphyrinAnalysisView.xaml
    /// </summary>
    [MvxContentPresentation(typeof(ShellViewModel), Modal = false, PresentationTag = "analysis")]
    public partial class PorphyrinAnalysisView : MvxWpfView
    {
        public PorphyrinAnalysisView()
        {
            InitializeComponent();
        }

        private void TextBox_Remark_Loaded(object sender, RoutedEventArgs e)
        {
            // The sender check skips any element that is not a TextBox.
            if (sender is TextBox tb)
            {
                tb.Focus();
            }
        }

        /// <summary>
        /// PreviewMouseUp tunnels, so the menu closes before elements inside the border handle the
        /// release.
        /// </summary>
        private void ClipBorder_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            Drawer_Menu.IsOpen = false;
        }
    }
}
