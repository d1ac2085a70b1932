/*
 * Code-behind for the language selection dialog, shown modally with a
 * SelectLanguageDialogViewModel as its typed view model.
 */
using JALDATIX.Standard.Mvx.ViewModels;
using JALDATIX.Wpf.UI.Mvx.Windows;
using MvvmCross.Platforms.Wpf.Views;
using System.Windows;
using System.Windows.Controls;

namespace JALDATIX.Wpf.UI.Mvx.Views
{
    /// <summary>
    /// Interaction logic for SelectLanguageDialogView.xaml
    /// </summary>
    public partial class SelectLanguageDialogView : CKMvxDialogWindow<SelectLanguageDialogViewModel>
    {
        public SelectLanguageDialogView() : base()
        {
            // Builds the visual tree defined in the matching XAML.
            InitializeComponent();
        }
    }
}
