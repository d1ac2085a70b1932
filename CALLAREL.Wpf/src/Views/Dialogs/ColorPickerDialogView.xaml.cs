using System.Drawing;
using System.Windows;
using JALDATIX.Standard.Mvx.ViewModels;
using JALDATIX.Wpf.UI.Handy.Mvx.Windows;

namespace CALLAREL.Wpf.Views.Dialogs
{
    /// <summary>
    /// The colour is typed as HTML (#RRGGBB); it starts as the preselected one.
    /// </summary>
    public partial class ColorPickerDialogView : HandyMvxDialogWindow<ColorPickerDialogViewModel>
    {
        public ColorPickerDialogView()
        {
            InitializeComponent();
            Loaded += (s, e) => TextBox_Color.Text = ColorTranslator.ToHtml(ViewModel.Parameters.PreselectedColor);
        }

        private void AcceptButton_Click(object sender, RoutedEventArgs e)
        {
            ViewModel.Accept(ColorTranslator.FromHtml(TextBox_Color.Text));
        }
    }
}
