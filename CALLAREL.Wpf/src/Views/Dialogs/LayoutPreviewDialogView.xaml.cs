/*
 * Code-behind for the layout preview dialog, using the untyped dialog window base; it only loads
 * its XAML.
 */
using JALDATIX.Wpf.UI.Handy.Mvx.Windows;
using CALLAREL.DataModel.Definitions.Enums;

namespace CALLAREL.Wpf.Views.Dialogs;

public partial class LayoutPreviewDialogView : HandyMvxDialogWindow
{
	public LayoutPreviewDialogView()
	{
		this.InitializeComponent();
	}
}
