/*
 * Constructs the MvvmCross display size configuration view from its XAML markup.
 */
using MvvmCross.Platforms.Wpf.Views;

namespace CALLAREL.Wpf.Views
{
    public partial class DisplaySizeConfigurationView : MvxWpfView
    {
        public DisplaySizeConfigurationView()
        {
            InitializeComponent();
        }
    }
}
