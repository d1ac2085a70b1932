/*
 * Code-behind for a view shown as non-modal content in the shell under the "analysis" presentation
 * tag; it only loads its XAML-defined components.
 */
using System.Windows;
using MvvmCross.Platforms.Wpf.Presenters.Attributes;
using MvvmCross.Platforms.Wpf.Views;
using CALLAREL.DataModel;
using CALLAREL.Standard.ViewModels;
using CALLAREL.Wpf.Controls;

namespace CALLAREL.Wpf.Views
{
    /// <summary>
    /// Interaction logic for FacialSkinTourAnalysisView.xaml
    /// </summary>
    [MvxContentPresentation(typeof(ShellViewModel), Modal = false, PresentationTag = "analysis")]
    public partial class FacialSkinTourAnalysisView : MvxWpfView
    {

        public FacialSkinTourAnalysisView()
        {
            InitializeComponent();
        }

    }
}
