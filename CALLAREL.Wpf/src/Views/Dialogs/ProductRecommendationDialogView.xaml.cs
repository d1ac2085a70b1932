/*
 * Code-behind for the product recommendation dialog, using the untyped dialog window base; it only
 * loads its XAML.
 */
using JALDATIX.Wpf.UI.Handy.Mvx.Windows;
using CALLAREL.Standard.ViewModels;
using System.Windows;

namespace CALLAREL.Wpf.Views.Dialogs;

public partial class ProductRecommendationDialogView : HandyMvxDialogWindow
{
	public ProductRecommendationDialogView()
	{
		this.InitializeComponent();
	}
}
