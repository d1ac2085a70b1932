/*
 * A dialog window whose title, size, parameter type and view model are set through the
 * DialogWindow attribute. The code-behind only loads the XAML, so content and behaviour come from
 * the markup and the bound view model.
 */
using JALDATIX.Standard.Extensions;
using JALDATIX.Wpf.UI.Handy.Mvx.Windows;
using LiveChartsCore;
using LiveChartsCore.Defaults;
using LiveChartsCore.Kernel;
using LiveChartsCore.Painting;
using LiveChartsCore.SkiaSharpView.Painting;
using LiveChartsCore.SkiaSharpView.WPF;
using Mvx.Wpf.Attributes;
using Newtonsoft.Json;
using CALLAREL.DataModel.Definitions;
using CALLAREL.Standard.ViewModels;
using CALLAREL.Localization;
using SkiaSharp;
using System.Windows;
using System.Windows.Controls;

namespace CALLAREL.Wpf.Views.Dialogs
{
    /// <summary>
    /// Interaktionslogik für ShowProductReportGroupsDialog.xaml
    /// </summary>
    [DialogWindow(Title = nameof(UILabel.ShowProductReportGroupsDialog_Title),
                      SizeToContent = SizeToContent.WidthAndHeight,
                      ResizeMode = ResizeMode.NoResize,
                      Height = 800,
                      Width = 1024,
                      Parameter = typeof(ShowProductReportGroupsDialogVMParameters),
                      ViewModel = typeof(ShowProductReportGroupsDialogViewModel))]
    public partial class ShowProductReportGroupsDialog : HandyMvxDialogWindow
    {
        /// <summary>
        /// InitializeComponent loads the XAML; no handlers or state are added here.
        /// </summary>
        public ShowProductReportGroupsDialog()
        {
            InitializeComponent();
        }
    }
}
