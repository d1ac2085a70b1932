/*
 * Constructs the MvvmCross product manager view from its XAML markup.
 */
using MvvmCross.Platforms.Wpf.Views;

namespace CALLAREL.Wpf.Views
{
    public partial class ProductManagerView : MvxWpfView
    {
        public ProductManagerView()
        {
            InitializeComponent();
        }
    }
}
