/*
 * Constructs the MvvmCross customer overview view from its XAML markup.
 */
using MvvmCross.Platforms.Wpf.Views;

namespace CALLAREL.Wpf.Views
{
    public partial class CustomerOverView : MvxWpfView
    {
        public CustomerOverView()
        {
            InitializeComponent();
        }
    }
}
