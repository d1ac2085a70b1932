/*
 * Code-behind for an MvvmCross WPF view that only loads its XAML markup.
 */
using System.Windows.Controls;

using MvvmCross.Platforms.Wpf.Views;

namespace CALLAREL.Wpf.Views
{
    public partial class AnalysisCompleteView : MvxWpfView
    {
        public AnalysisCompleteView()
        {
            InitializeComponent();
        }
    }
}
