using System.Linq;
using System.Windows.Controls;
using MvvmCross.Platforms.Wpf.Views;
using CALLAREL.Standard.ViewModels;
using CALLAREL.Standard.ViewModels.Container;

namespace CALLAREL.Wpf.Views
{
    public partial class AnalysisImageView : MvxWpfView
    {
        public AnalysisImageView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// SelectedItems cannot be bound, so the selection is handed to the view model here.
        /// </summary>
        private void ListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (ViewModel is AnalysisImageViewModel vm)
                vm.SelectedImageContainers = ((ListBox)sender).SelectedItems.Cast<AnalysisImageContainerBase>().ToList();
        }
    }
}
