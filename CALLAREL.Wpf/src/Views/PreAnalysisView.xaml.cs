/*
 * Code-behind for an MvvmCross WPF view whose constructor only loads its XAML markup.
 */
namespace CALLAREL.Wpf.Views
{
    public partial class PreAnalysisView : MvvmCross.Platforms.Wpf.Views.MvxWpfView
    {
        public PreAnalysisView()
        {
            InitializeComponent();
        }
    }
}
