using JALDATIX.Wpf.UI;
using JALDATIX.Wpf.UI.Handy;
using JALDATIX.Wpf.UI.Handy.Mvx;
using JALDATIX.Wpf.UI.Handy.Mvx.Windows;
using JALDATIX.Wpf.UI.Mvx.Windows;
using CALLAREL.Standard;
using CALLAREL.Standard.ViewModels;
using System.Windows.Controls;
using HandyControl.Controls;

namespace CALLAREL.Wpf.Views.Dialogs;

/// <summary>
/// Vue de dialogue de sélection d'éléments
/// Interface pour sélectionner un ou plusieurs éléments parmi une liste
/// </summary>
public partial class SelectionDialogView : HandyMvxDialogWindow
{
	/// <summary>
	/// Only the XAML is loaded here. No selection or filtering logic lives in this code-behind.
	/// </summary>
	public SelectionDialogView()
	{
		InitializeComponent();
	}
}
