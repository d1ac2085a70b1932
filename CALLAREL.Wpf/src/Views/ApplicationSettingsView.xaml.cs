/*
 * Constructs the MvvmCross application settings view from its XAML markup.
 */
using MvvmCross.Platforms.Wpf.Views;

namespace CALLAREL.Wpf.Views
{
    public partial class ApplicationSettingsView : MvxWpfView
    {
        public ApplicationSettingsView()
        {
            InitializeComponent();
        }
    }
}
