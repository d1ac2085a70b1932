/*
 * Code-behind for the application info dialog, a modal MvvmCross window whose view model is typed
 * as ApplicationInfoDialogViewModel by its generic base.
 */
using JALDATIX.Standard.Mvx.ViewModels;
using JALDATIX.Wpf.UI.Mvx.Windows;
using MvvmCross.Platforms.Wpf.Views;
using System.Windows;
using System.Windows.Controls;

namespace JALDATIX.Wpf.UI.Mvx.Views
{
    /// <summary>
    /// Interaction logic for ApplicationInfoDialogView.xaml
    /// </summary>
    public partial class ApplicationInfoDialogView : CKMvxDialogWindow<ApplicationInfoDialogViewModel>
    {
        public ApplicationInfoDialogView() : base()
        {
            // Loads the XAML markup that belongs to this partial class.
            InitializeComponent();
        }
    }
}
