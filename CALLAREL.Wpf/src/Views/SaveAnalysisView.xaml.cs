/*
 * Code-behind for an MvvmCross WPF view; its constructor only builds the XAML-defined content.
 */
namespace CALLAREL.Wpf.Views
{
    public partial class SaveAnalysisView : MvvmCross.Platforms.Wpf.Views.MvxWpfView
    {
        public SaveAnalysisView()
        {
            InitializeComponent();
        }
    }
}
