/*
 * Code-behind for the generic selection dialog, a modal window whose view model is typed as
 * SelectionDialogViewModel.
 */
using JALDATIX.Standard.Mvx.ViewModels;
using JALDATIX.Wpf.UI.Mvx.Windows;
using MvvmCross.Platforms.Wpf.Views;
using System.Windows;
using System.Windows.Controls;

namespace JALDATIX.Wpf.UI.Mvx.Views
{
    /// <summary>
    /// Interaction logic for SelectionDialogView.xaml
    /// </summary>
    public partial class SelectionDialogView : CKMvxDialogWindow<SelectionDialogViewModel>
    {
        public SelectionDialogView() : base()
        {
            // Loads the markup from SelectionDialogView.xaml.
            InitializeComponent();
        }
    }
}
