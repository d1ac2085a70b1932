/*
 * Builds each report section in code as a vertical stack of text blocks, images, value bars and
 * lists, each bound by a property path against the control's DataContext. ReportSectionControl
 * owns the panel and the Add helpers, and subclasses call them in their constructors, so the order
 * of calls is the order on screen. ReportCardControl moves the same panel inside a Border whose
 * brushes and thickness bind to its own dependency properties. Its AddValues adds a value bar
 * whose measure point and visibility follow ShowMeasurePoint and ShowValues. Only the summary
 * control sets its own DataContext; the others take theirs from outside.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using CALLAREL.Standard.ViewModels.Container;

namespace CALLAREL.Wpf.Controls
{
    /// <summary>
    /// A report section: its parts stacked, each bound to a path of the section's container (the
    /// data context the report factory sets).
    /// </summary>
    public abstract class ReportSectionControl : UserControl
    {
        /// <summary>
        /// Shared by every Add helper and subclass, so all parts of a section land in this one
        /// panel in call order.
        /// </summary>
        protected readonly StackPanel Panel = new StackPanel();

        protected ReportSectionControl()
        {
            // The card subclass replaces this Content with a Border and re-parents the panel into
            // it.
            Content = Panel;
        }

        protected TextBlock AddText(string path, double fontSize = 16)
        {
            var text = new TextBlock { FontSize = fontSize, TextWrapping = TextWrapping.Wrap };
            // A string path makes a default Binding against the inherited DataContext, so the text
            // follows the section's container.
            text.SetBinding(TextBlock.TextProperty, path);
            Panel.Children.Add(text);
            return text;
        }

        protected void AddImage(string path)
        {
            var image = new Image { MaxHeight = 400, Stretch = Stretch.Uniform };
            // With TargetNullValue set, a null value at the path leaves the image empty.
            image.SetBinding(Image.SourceProperty, new Binding(path) { TargetNullValue = null });
            Panel.Children.Add(image);
        }

        protected void AddList(string path, string itemPath = null)
        {
            // A null itemPath shows each item as its own string form.
            var list = new ItemsControl { DisplayMemberPath = itemPath };
            list.SetBinding(ItemsControl.ItemsSourceProperty, path);
            Panel.Children.Add(list);
        }
    }

    public class ReportTitleControl : ReportSectionControl
    {
        public ReportTitleControl()
        {
            // The title uses the largest font of all sections (34).
            AddText(nameof(ReportTitleContainer.Title), 34);
        }
    }

    public class ReportHeaderControl : ReportSectionControl
    {
        public ReportHeaderControl()
        {
            AddText(nameof(ReportHeaderContainer.InstituteInfo));
            // Dotted paths walk nested properties of the container; if a step is null the text
            // stays empty.
            AddText("Customer.FirstName");
            AddText("Customer.LastName");
            AddText("Session.CreationTime");
        }
    }

    public class ReportConcernsControl : ReportSectionControl
    {
        public ReportConcernsControl()
        {
            AddList(nameof(ReportConcernsContainer.Concerns));
        }
    }

    public class ReportSummaryControl : ReportSectionControl
    {
        public ReportSummaryControl(ReportSummaryContainer container)
        {
            // A local DataContext wins over one inherited from a parent, so every binding below
            // resolves against this container.
            DataContext = container;
            AddText(nameof(ReportSummaryContainer.Title), 24);
            var values = new AnalysisValueBarItemsControl();
            // The bar's ranges come from the nested Interpretations collection of the summary's
            // Interpretations property.
            values.SetBinding(AnalysisValueBarItemsControl.InterpretationRangesProperty, "Interpretations.Interpretations");
            Panel.Children.Add(values);
            AddText(nameof(ReportSummaryContainer.Remark));
        }
    }

    /// <summary>
    /// A card of the report: a border in the card brushes around the section's parts.
    /// </summary>
    public abstract class ReportCardControl : ReportSectionControl
    {
        public static readonly DependencyProperty CardBackgroundProperty = DependencyProperty.Register(nameof(CardBackground), typeof(Brush), typeof(ReportCardControl));
        public static readonly DependencyProperty CardBorderBrushProperty = DependencyProperty.Register(nameof(CardBorderBrush), typeof(Brush), typeof(ReportCardControl));
        public static readonly DependencyProperty CardBorderThicknessProperty = DependencyProperty.Register(nameof(CardBorderThickness), typeof(Thickness), typeof(ReportCardControl));
        public static readonly DependencyProperty ShowMeasurePointProperty = DependencyProperty.Register(nameof(ShowMeasurePoint), typeof(bool), typeof(ReportCardControl));
        /// <summary>
        /// ShowValues defaults to true, so the value bar shows unless it is turned off;
        /// ShowMeasurePoint defaults to false.
        /// </summary>
        public static readonly DependencyProperty ShowValuesProperty = DependencyProperty.Register(nameof(ShowValues), typeof(bool), typeof(ReportCardControl), new FrameworkPropertyMetadata(true));

        public Brush CardBackground { get => (Brush)GetValue(CardBackgroundProperty); set => SetValue(CardBackgroundProperty, value); }
        public Brush CardBorderBrush { get => (Brush)GetValue(CardBorderBrushProperty); set => SetValue(CardBorderBrushProperty, value); }
        public Thickness CardBorderThickness { get => (Thickness)GetValue(CardBorderThicknessProperty); set => SetValue(CardBorderThicknessProperty, value); }
        public bool ShowMeasurePoint { get => (bool)GetValue(ShowMeasurePointProperty); set => SetValue(ShowMeasurePointProperty, value); }
        public bool ShowValues { get => (bool)GetValue(ShowValuesProperty); set => SetValue(ShowValuesProperty, value); }

        protected ReportCardControl()
        {
            var border = new Border { Padding = new Thickness(10) };
            // Source = this binds to the card's own properties instead of the DataContext, so
            // styling the card never depends on the data.
            border.SetBinding(Border.BackgroundProperty, new Binding(nameof(CardBackground)) { Source = this });
            border.SetBinding(Border.BorderBrushProperty, new Binding(nameof(CardBorderBrush)) { Source = this });
            border.SetBinding(Border.BorderThicknessProperty, new Binding(nameof(CardBorderThickness)) { Source = this });
            // Content must be replaced before the panel becomes the border's child, because a WPF
            // element can have only one logical parent and the panel is still the base class's
            // Content until now.
            Content = border;
            border.Child = Panel;
        }

        /// <summary>
        /// The take's interpretations; the measure point shows when ShowMeasurePoint is set, all
        /// of it only while ShowValues is.
        /// </summary>
        protected void AddValues()
        {
            var values = new AnalysisValueBarItemsControl();
            values.SetBinding(AnalysisValueBarItemsControl.InterpretationRangesProperty, "Take.CurrentInterpretations");
            // Binds to the card rather than the DataContext, like the border brushes.
            values.SetBinding(AnalysisValueBarItemsControl.ShowMeasurePointProperty, new Binding(nameof(ShowMeasurePoint)) { Source = this });
            // false maps to Collapsed, so hidden values take no space in the stack.
            values.SetBinding(VisibilityProperty, new Binding(nameof(ShowValues)) { Source = this, Converter = new BooleanToVisibilityConverter() });
            Panel.Children.Add(values);
        }
    }

    public class SkinAnalysisReportCardControl : ReportCardControl
    {
        public SkinAnalysisReportCardControl()
        {
            AddText("Take.SkinAnalysisType", 24);
            AddValues();
            AddText("Take.Remark");
        }
    }

    public class CameraReportCardControl : ReportCardControl
    {
        public CameraReportCardControl()
        {
            AddText("Take.SkinAnalysisType", 24);
            // Only the first raw image path of the take is shown.
            AddImage("Take.MeasurePointRawImagePaths[0]");
            AddValues();
            AddText("Take.Remark");
        }
    }

    public class VisiofaceReportCardControl : ReportCardControl
    {
        public VisiofaceReportCardControl()
        {
            AddText("Take.SkinAnalysisType", 24);
            AddText("Take.CaptureAngle");
            AddValues();
            AddText("Take.Remark");
        }
    }

    public class VisiofaceMagnifyReportCardControl : ReportCardControl
    {
        public VisiofaceMagnifyReportCardControl()
        {
            // The capture angle takes the heading size here, because this card has no analysis
            // type line.
            AddText("Take.CaptureAngle", 24);
            AddImage("Take.RawImagePath");
            AddImage("Take.UvImagePath");
            AddImage("Take.RednessImagePath");
        }
    }

    public class ProductReportCardControl : ReportCardControl
    {
        public ProductReportCardControl()
        {
            // Product cards bind under Product instead of Take, so their DataContext must expose a
            // Product.
            AddText("Product.Name", 24);
            AddText("Product.Brand.Name");
            AddImage("Product.ImagePath");
            AddText("Product.Description");
        }
    }
}
