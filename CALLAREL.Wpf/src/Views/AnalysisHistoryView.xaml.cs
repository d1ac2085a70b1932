using System.Windows;
using JALDATIX.Wpf.UI.Controls;
using MvvmCross.Platforms.Wpf.Views;
using CALLAREL.Standard.ViewModels;
using CALLAREL.Wpf.Controls;

namespace CALLAREL.Wpf.Views
{
    /// <summary>
    /// Represents the analysis history view
    /// </summary>
    public partial class AnalysisHistoryView : MvxWpfView<AnalysisHistoryViewModel>
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="AnalysisHistoryView"/> class.
        /// </summary>
        public AnalysisHistoryView()
        {
            // The typed base supplies AnalysisHistoryViewModel; the markup's x:TypeArguments must
            // name the same type.
            InitializeComponent();
        }

        #endregion
    }
}
