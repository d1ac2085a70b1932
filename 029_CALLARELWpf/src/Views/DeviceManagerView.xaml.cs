using MvvmCross.Platforms.Wpf.Views;

namespace CALLAREL.Wpf.Views
{
    public partial class DeviceManagerView : MvxWpfView
    {
        public DeviceManagerView()
        {
            InitializeComponent();
        }
    }
}
