/*
 * Code-behind for the customer selection dialog; its title is built at load time from localized
 * text rather than set in XAML.
 */
using JALDATIX.Wpf.UI.Handy.Mvx.Windows;

using CALLAREL.Localization;

using System.Windows;
using System.Windows.Controls;

using HandyControl.Controls;

namespace CALLAREL.Wpf.Views.Dialogs
{
    public partial class CustomerSelectionDialogView : HandyMvxDialogWindow
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public CustomerSelectionDialogView()
        {
            InitializeComponent();
        }

        private void TitleTextControl_Title_Loaded(object sender, RoutedEventArgs e)
        {
            // The localized select format is filled with the localized "customer" label, then
            // upper-cased with the current culture.
            var titleText = string.Format(UIText.FormatLabel_Select, UIText.Label_Customer);
            TitleTextControl_Title.Text = titleText.ToUpper();
        }
    }
}
