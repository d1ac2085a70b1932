/*
 * Turns one report section container into the WPF element that shows it. ControlByContainer
 * dispatches on the container's exact runtime type. Detail sections are split again by the kind of
 * take they hold, and product sections may get a title above their card. Each card control gets a
 * transparent background and the "BorderPrimaryNormal" application brush. The factory uses a plain
 * text block for any container or take it cannot match, so an unknown section shows a message
 * instead of throwing.
 */
using System;
using System.Buffers;
using JALDATIX.Standard.Reporting;
using JALDATIX.Wpf.UI.Mvx.Controls;
using CALLAREL.DataModel.Helpers;
using CALLAREL.Standard.ViewModels.Container;
using CALLAREL.Standard.ViewModels.Entities.Take;
using CALLAREL.Wpf.Controls;

namespace CALLAREL.Wpf.Factories;

/// <summary>
/// Builds the WPF element for one report section, with the section's container as its data
/// context; the summary control is also handed its container.
/// </summary>
public static class ReportControlFactory
{
    public static System.Windows.FrameworkElement ControlByContainer(ReportContainerBase container)
    {
        // Each arm compares types with ==, not is, so a subclass of a listed container matches no
        // arm and gets the fallback. A null container throws here at GetType before the switch is
        // reached.
        Type containerType = container.GetType();
        // DataContext is set on whatever element comes back below, the fallback text block
        // included.
        var control =
            containerType switch
            {
                { } when containerType == typeof(ReportConcernsContainer) =>
                       new ReportConcernsControl(),
                { } when containerType == typeof(ReportDetailsContainer) =>
                       ControlByDetailsContainer(container as ReportDetailsContainer),
                { } when containerType == typeof(ReportHeaderContainer) =>
                       new ReportHeaderControl(),
                { } when containerType == typeof(ReportProductContainer) =>
                       ControlByProductContainer(container as ReportProductContainer),
                { } when containerType == typeof(ReportSummaryContainer) =>
                       new ReportSummaryControl(container as ReportSummaryContainer),
                { } when containerType == typeof(ReportTitleContainer) =>
                       new ReportTitleControl(),
                _ => NotSupportedControl()
            };
        // The section's container is the data its control shows.
        control.DataContext = container;
        return control;
    }

    private static System.Windows.FrameworkElement NotSupportedControl()
    {
        var text = new System.Windows.Controls.TextBlock();
        text.Text = "Control not supported";
        return text;
    }

    /// <summary>
    /// Arms are tried top to bottom with is, so if one of these take types derives from another,
    /// only the first matching arm runs; a more specific type must stay above its base. A null Take
    /// fails every { } pattern and reaches the fallback. Visioface skin takes always get
    /// ShowMeasurePoint false, whatever the container says. The other two measure-capable arms pass
    /// on the container's flag.
    /// </summary>
    private static System.Windows.FrameworkElement ControlByDetailsContainer(ReportDetailsContainer container)
    {
        ETakeViewModelBase take = container.Take;
        return
            take switch
            {
                { } when take is VisiofaceMagnifyAnalysisETakeViewModel model =>
                       ControlByTakeViewModel(model),
                { } when take is VisiofaceSkinAnalysisETakeViewModelBase visiofaceVM =>
                       ControlByTakeViewModel(visiofaceVM, false),
                { } when take is FreeImageFreeAnalysisETakeViewModel freeImageFreeAnalysisETakeVM =>
                       ControlByTakeViewModel(freeImageFreeAnalysisETakeVM, container.ShowMeasurePoint),
                { } when take is CameraSkinAnalysisETakeViewModelBase camVM =>
                       ControlByTakeViewModel(camVM, container.ShowMeasurePoint),
                { } when take is SkinAnalysisETakeViewModelBase albumVM =>
                       ControlByTakeViewModel(albumVM, container.ShowMeasurePoint),
                _ => NotSupportedControl()
            };
    }

    /// <summary>
    /// The overload is picked by the static type of the matched pattern variable. The magnify card
    /// has no measure point setting.
    /// </summary>
    private static System.Windows.FrameworkElement ControlByTakeViewModel(VisiofaceMagnifyAnalysisETakeViewModel model)
    {
        var control = new VisiofaceMagnifyReportCardControl();
        control.CardBackground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent);
        // Application.FindResource throws if the key is missing. The as cast yields null if the
        // resource exists but is not a Brush.
        control.CardBorderBrush = System.Windows.Application.Current.FindResource("BorderPrimaryNormal") as System.Windows.Media.Brush;
        control.CardBorderThickness = new System.Windows.Thickness(3);
        return control;
    }

    private static System.Windows.FrameworkElement ControlByTakeViewModel(VisiofaceSkinAnalysisETakeViewModelBase model,
                                                                           bool showMeasurePoint)
    {
        var control = new VisiofaceReportCardControl();
        control.CardBackground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent);
        control.CardBorderBrush = System.Windows.Application.Current.FindResource("BorderPrimaryNormal") as System.Windows.Media.Brush;
        control.CardBorderThickness = new System.Windows.Thickness(3);
        control.ShowMeasurePoint = showMeasurePoint;
        return control;
    }

    private static System.Windows.FrameworkElement ControlByTakeViewModel(FreeImageFreeAnalysisETakeViewModel model,
                                                                          bool showMeasurePoint)
    {
        // Free-image takes reuse the camera card but, unlike camera takes, hide its values.
        var control = new CameraReportCardControl();
        control.CardBackground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent);
        control.CardBorderBrush = System.Windows.Application.Current.FindResource("BorderPrimaryNormal") as System.Windows.Media.Brush;
        control.CardBorderThickness = new System.Windows.Thickness(3);
        control.ShowMeasurePoint = showMeasurePoint;
        control.ShowValues = false;
        return control;
    }


    private static System.Windows.FrameworkElement ControlByTakeViewModel(CameraSkinAnalysisETakeViewModelBase model,
                                                                          bool showMeasurePoint)
    {
        var control = new CameraReportCardControl();
        control.CardBackground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent);
        control.CardBorderBrush = System.Windows.Application.Current.FindResource("BorderPrimaryNormal") as System.Windows.Media.Brush;
        control.CardBorderThickness = new System.Windows.Thickness(3);
        control.ShowMeasurePoint = showMeasurePoint;
        return control;
    }

    private static System.Windows.FrameworkElement ControlByTakeViewModel(SkinAnalysisETakeViewModelBase model,
                                                                          bool showMeasurePoint)
    {
        // Skin analysis cards differ from the others: a 30-unit top margin and a thinner 2-unit
        // border.
        var control = new SkinAnalysisReportCardControl();
        control.Margin = new System.Windows.Thickness(2, 30, 2, 0);
        control.CardBackground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent);
        control.CardBorderBrush = System.Windows.Application.Current.FindResource("BorderPrimaryNormal") as System.Windows.Media.Brush;
        control.CardBorderThickness = new System.Windows.Thickness(2);
        control.ShowMeasurePoint = showMeasurePoint;
        return control;
    }

    /// <summary>
    /// With a non-null Title, this returns a StackPanel holding the uppercased title at 34 pt above
    /// the card, and the card is pushed down by 10. Otherwise it returns the card alone. The caller
    /// sets DataContext on whichever element is returned, and the card inside the panel inherits
    /// it. An empty but non-null title still produces the panel with an empty text block.
    /// </summary>
    private static System.Windows.FrameworkElement ControlByProductContainer(ReportProductContainer productContainer)
    {
        // This placeholder is always replaced in one of the two branches below.
        var selectedControl = new System.Windows.FrameworkElement();
        var product = new ProductReportCardControl();
        product.CardBackground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent);
        product.CardBorderBrush = System.Windows.Application.Current.FindResource("BorderPrimaryNormal") as System.Windows.Media.Brush;
        product.CardBorderThickness = new System.Windows.Thickness(3);

        if (productContainer.Title != null)
        {
            var title = new System.Windows.Controls.TextBlock();
            title.Text = productContainer.Title.ToUpper();
            title.FontSize = 34;
            title.FontWeight = System.Windows.FontWeights.Medium;
            title.Foreground = System.Windows.Application.Current.FindResource("CallarelThemeR900GrayA") as System.Windows.Media.Brush;

            product.Margin = new System.Windows.Thickness(0, 10, 0, 0);

            var stackpanel = new System.Windows.Controls.StackPanel();
            stackpanel.Children.Add(title);
            stackpanel.Children.Add(product);

            selectedControl = stackpanel;
        }
        else
        {
            selectedControl = product;
        }

        return selectedControl;
    }
}
