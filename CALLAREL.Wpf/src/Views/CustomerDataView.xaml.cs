/*
 * Constructs the MvvmCross customer data view from its XAML markup.
 */
using MvvmCross.Platforms.Wpf.Views;

namespace CALLAREL.Wpf.Views
{
    public partial class CustomerDataView : MvxWpfView
    {
        public CustomerDataView()
        {
            InitializeComponent();
        }
    }
}
