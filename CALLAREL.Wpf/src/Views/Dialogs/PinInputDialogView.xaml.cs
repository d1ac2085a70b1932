using JALDATIX.Wpf.UI;
using JALDATIX.Wpf.UI.Handy;
using JALDATIX.Wpf.UI.Handy.Mvx;
using JALDATIX.Wpf.UI.Handy.Mvx.Windows;
using JALDATIX.Wpf.UI.Mvx.Windows;
using CALLAREL.Standard.ViewModels;
using System.Windows;

namespace CALLAREL.Wpf.Views.Dialogs;

/// <summary>
/// Vue de dialogue de saisie de code PIN
/// </summary>
public partial class PinInputDialogView : HandyMvxDialogWindow
{
	/// <summary>
	/// Stays null until Loaded runs. It also stays null if ViewModel is not a
	/// PinInputDialogViewModel.
	/// </summary>
	private PinInputDialogViewModel _viewModel;

	public PinInputDialogView()
	{
		Loaded += PinInputDialogView_Loaded;
		InitializeComponent();
	}

	/// <summary>
	/// Loaded can fire more than once, and each time the field is simply reassigned.
	/// </summary>
	private void PinInputDialogView_Loaded(object sender, RoutedEventArgs e)
	{
		// Accéder au ViewModel via la propriété héritée ViewModel
		if (ViewModel is PinInputDialogViewModel viewModel)
		{
			_viewModel = viewModel;
		}
	}
}
