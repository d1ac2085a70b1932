using JALDATIX.Wpf.UI.Handy;
using JALDATIX.Wpf.UI.Handy.Mvx.Windows;
using JALDATIX.Wpf.UI.Mvx.Windows;
using CALLAREL.Standard;
using CALLAREL.Standard.ViewModels;
using System.Windows;

namespace CALLAREL.Wpf.Views.Dialogs;

/// <summary>
/// Vue de dialogue de sélection multi-éléments
/// </summary>
public partial class ItemsSelectionDialogView : HandyMvxDialogWindow
{
	public ItemsSelectionDialogView()
	{
		// The dialog's controls and bindings are declared in the matching XAML file.
		// InitializeComponent loads them.
		InitializeComponent();
	}
}
