/*
 * Code-behind for a product selection dialog that passes a product overview control's events to
 * its ProductSelectionDialogViewModel. Each selection change is copied into the view model. Once
 * the list has been populated, the view model's default products are preselected.
 */
using JALDATIX.Wpf.UI.Handy.Mvx.Windows;
using CALLAREL.Localization;
using CALLAREL.Standard.ViewModels;
using CALLAREL.Wpf.Controls;
using System;
using System.Windows;

namespace CALLAREL.Wpf.Views.Dialogs;

public partial class ProductSelectionDialogView : HandyMvxDialogWindow
{
	public ProductSelectionDialogView()
	{
		this.InitializeComponent();
	}

	private void TitleTextControl_Title_Loaded( object sender, RoutedEventArgs e )
	{
		// Builds the title by filling the Select format with the product label, then upper-cases
		// the result.
		string titleText = string.Format( UIText.FormatLabel_Select, UIText.Label_Product );
		this.TitleTextControl_Title.Text = titleText.ToUpper();
    }

	private void ProductOverViewControl_SelectedProductsChanged( object sender, SelectedProductsChangedEventArgs e )
	{
		if(this.ViewModel is ProductSelectionDialogViewModel  vm)
		{
			vm.SelectedProducts = e.SelectedProducts;
		}
	}

	private void ProductOverViewControl_ProductListPopulated( object? sender, EventArgs e )
	{
		if( sender is ProductOverViewControl productOverViewControl)
		{
			if( this.ViewModel is ProductSelectionDialogViewModel vm)
			{
			    // Defaults are applied only after the list has been populated, and only when the
			    // sender is an overview control.
			    productOverViewControl.SetSelectedProducts( vm.Parameters.DefaultProducts );
			}
		}
	}
}
