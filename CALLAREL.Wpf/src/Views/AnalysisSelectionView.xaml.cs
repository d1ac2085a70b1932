/*
 * Code-behind for an MvvmCross WPF view that only loads the components declared in its XAML.
 * Unlike the sibling analysis views, it carries no presentation attribute of its own.
 */
using System.Windows;
using System.Windows.Controls;
using MvvmCross.Core;
using MvvmCross.Platforms.Wpf.Views;
using MvvmCross.ViewModels;
using CALLAREL.DataModel;
using CALLAREL.Standard.ViewModels;
using CALLAREL.Wpf.Controls;

namespace CALLAREL.Wpf.Views
{
    /// <summary>
    /// Interaction logic for AnalysisSelectionView.xaml
    /// </summary>
    public partial class AnalysisSelectionView : MvxWpfView
    {
        public AnalysisSelectionView()
        {
            InitializeComponent();
        }
    }
}
