/*
 * Constructs the MvvmCross analysis report view from its XAML markup.
 */
using MvvmCross.Platforms.Wpf.Views;

namespace CALLAREL.Wpf.Views
{
    public partial class AnalysisReportView : MvxWpfView
    {
        public AnalysisReportView()
        {
            InitializeComponent();
        }
    }
}
