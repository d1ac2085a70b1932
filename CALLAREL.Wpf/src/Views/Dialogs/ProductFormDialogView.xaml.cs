/*
 * Code-behind for the product form dialog, typed to ProductFormDialogViewModel; it only loads its
 * XAML markup.
 */
using JALDATIX.Wpf.UI.Handy.Mvx.Windows;
using CALLAREL.Standard.ViewModels;

namespace CALLAREL.Wpf.Views.Dialogs;

public partial class ProductFormDialogView : HandyMvxDialogWindow<ProductFormDialogViewModel>
{
	public ProductFormDialogView()
	{
		this.InitializeComponent();
	}
}
