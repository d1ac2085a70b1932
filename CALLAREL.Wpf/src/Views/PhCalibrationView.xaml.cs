/*
 * Constructs the MvvmCross PhCalibration view from its XAML markup.
 */
using MvvmCross.Platforms.Wpf.Views;

namespace CALLAREL.Wpf.Views
{
    public partial class PhCalibrationView : MvxWpfView
    {
        public PhCalibrationView()
        {
            InitializeComponent();
        }
    }
}
