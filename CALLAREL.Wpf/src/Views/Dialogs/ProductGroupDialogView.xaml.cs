using JALDATIX.Wpf.UI.Handy.Mvx.Windows;
using JALDATIX.Wpf.UI.Mvx.Windows;
using CALLAREL.Standard;
using CALLAREL.Standard.ViewModels;
using System.Windows;

namespace CALLAREL.Wpf.Views.Dialogs;

/// <summary>
/// Vue de dialogue de sélection de groupe de produits
/// </summary>
public partial class ProductGroupDialogView : HandyMvxDialogWindow
{
	public ProductGroupDialogView()
	{
		// Loads the controls declared in the XAML file. This code-behind adds no logic of its own.
		InitializeComponent();
	}
}
