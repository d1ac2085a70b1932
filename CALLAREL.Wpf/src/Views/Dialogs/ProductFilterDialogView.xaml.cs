/*
 * Code-behind for the product filter dialog, typed to ProductFilterDialogViewModel; it only loads
 * its XAML markup.
 */
using JALDATIX.Wpf.UI.Handy.Mvx.Windows;
using CALLAREL.Standard.ViewModels;

namespace CALLAREL.Wpf.Views.Dialogs;

public partial class ProductFilterDialogView : HandyMvxDialogWindow<ProductFilterDialogViewModel>
{
	public ProductFilterDialogView()
	{
		this.InitializeComponent();
	}
}
