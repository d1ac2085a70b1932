using System.Windows;
using CALLAREL.Standard.ViewModels;
using MvvmCross.Platforms.Wpf.Views;

namespace CALLAREL.Wpf.Views
{
    public partial class DeviceManagerView : MvxWpfView
    {
        public DeviceManagerView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The view model has no command for the load-image feature, which offers the face
        /// analyses with images from files instead of a face camera.
        /// </summary>
        private void LoadImage_Click(object sender, RoutedEventArgs e) => (ViewModel as DeviceManagerViewModel)?.ActivateLoadImage();
    }
}
