/*
 * Code-behind for the analysis report dialog window; the constructor only loads the XAML-defined
 * content through InitializeComponent.
 */
using JALDATIX.Wpf.UI.Handy.Mvx.Windows;

using System.Windows;

namespace CALLAREL.Wpf.Views.Dialogs
{
    /// <summary>
    /// Interaction logic for AnalysisReportDialogView.xaml
    /// </summary>
    public partial class AnalysisReportDialogView : HandyMvxDialogWindow
    {
        public AnalysisReportDialogView()
        {
            InitializeComponent();
        }
    }
}
