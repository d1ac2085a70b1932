/*
 * Constructs the MvvmCross splash view from its XAML markup.
 */
using MvvmCross.Platforms.Wpf.Views;

namespace CALLAREL.Wpf.Views
{
    public partial class SplashView : MvxWpfView
    {
        public SplashView()
        {
            InitializeComponent();
        }
    }
}
