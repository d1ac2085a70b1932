/*
 * Shows the details of a set of takes given through the bindable TakeViewModels sequence. It has
 * no change callback and no code-behind logic; the markup loaded by InitializeComponent does all
 * rendering.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using CALLAREL.Standard.ViewModels.Entities.Take;

namespace CALLAREL.Wpf.Controls
{
    public partial class AnalysisReportDetailsControl : UserControl
    {
        #region Dependency properties
        /// <summary>
        /// Any IEnumerable of take view models fits, including a List. It stays null until bound.
        /// </summary>
        public static readonly DependencyProperty TakeViewModelsProperty =
            DependencyProperty.Register("TakeViewModels", typeof(IEnumerable<ETakeViewModelBase>), typeof(AnalysisReportDetailsControl),
            new FrameworkPropertyMetadata(null));
        #endregion

        #region Dependency property wrappers
        public IEnumerable<ETakeViewModelBase> TakeViewModels
        {
            get => (IEnumerable<ETakeViewModelBase>)GetValue(TakeViewModelsProperty);
            set => SetValue(TakeViewModelsProperty, value);
        }
        #endregion

        public AnalysisReportDetailsControl()
        {
            InitializeComponent();
        }
    }
}
