/*
 * Code-behind for the brand form dialog, typed to BrandFormDialogViewModel; the constructor only
 * loads the XAML-defined content through InitializeComponent.
 */
using JALDATIX.Wpf.UI.Handy.Mvx.Windows;
using CALLAREL.Standard.ViewModels;

namespace CALLAREL.Wpf.Views.Dialogs
{
    /// <summary>
    /// Interaction logic for BrandFormDialogView.xaml
    /// </summary>
    public partial class BrandFormDialogView : HandyMvxDialogWindow<BrandFormDialogViewModel>
    {
        public BrandFormDialogView()
        {
            InitializeComponent();
        }
    }
}
