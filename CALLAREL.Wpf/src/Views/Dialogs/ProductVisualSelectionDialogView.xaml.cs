using JALDATIX.Wpf.UI;
using JALDATIX.Wpf.UI.Handy.Mvx;
using JALDATIX.Wpf.UI.Handy.Mvx.Windows;
using JALDATIX.Wpf.UI.Mvx.Windows;
using CALLAREL.Standard;
using CALLAREL.Standard.ViewModels;
using System.Windows;

namespace CALLAREL.Wpf.Views.Dialogs;

/// <summary>
/// Vue de dialogue de sélection de produit par caractéristiques visuelles
/// </summary>
public partial class ProductVisualSelectionDialogView : HandyMvxDialogWindow<ProductVisualSelectionDialogViewModel>
{
	/// <summary>
	/// Unlike the other dialog views, the base class here is typed with its view model.
	/// </summary>
	public ProductVisualSelectionDialogView()
	{
		InitializeComponent();
	}
}
