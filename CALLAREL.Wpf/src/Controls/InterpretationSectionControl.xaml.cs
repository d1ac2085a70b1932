/*
 * Builds a vertical strip that splits the available height among a set of value ranges, showing
 * each range as one labelled section with a three-colour gradient behind all the sections. A
 * change to the Interpretations property or to the control's size clears the content and rebuilds
 * it from ActualWidth and ActualHeight. The highest range is drawn at the top with the dark
 * colour, the lowest at the bottom with the light colour, and every range between them with the
 * mid colour.
 */
using JALDATIX.Standard.Helpers;
using CALLAREL.DataModel.Serializables.MeasurementInterpretation;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace CALLAREL.Wpf.Controls
{
    /// <summary>
    /// Shows the value ranges of a measurement interpretation as stacked sections with a colour gradient.
    /// </summary>
    ///<example>
    ///<code>
    /// <![CDATA[
    ///<InterpretationSectionControl Interpretations="{Binding Interpretations}" />
    /// ]]>
    /// </code>
    ///</example>
    public partial class InterpretationSectionControl : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Only assigning a new value runs the callback, so changing the items of the same
        /// collection in place does not rebuild the sections.
        /// </summary>
        public static readonly DependencyProperty InterpretationsProperty = DependencyProperty.Register(
        "Interpretations", typeof(IEnumerable<InterpretationValueRange>), typeof(InterpretationSectionControl), new FrameworkPropertyMetadata(null, InterpretationsChangedCallback));

        /// <summary>
        /// Set the Interpretations to display the sectioned control.
        /// </summary>
        public IEnumerable<InterpretationValueRange> Interpretations
        {
            get => (IEnumerable<InterpretationValueRange>)GetValue(InterpretationsProperty);
            set => SetValue(InterpretationsProperty, value);
        }

        /// <summary>
        /// There is no change callback, so a new padding takes effect only on the next resize or
        /// Interpretations change. Top and Bottom shrink the proportional area and are added back
        /// to the first and last sections, and Right insets the labels.
        /// </summary>
        public static readonly DependencyProperty InnerPaddingProperty = DependencyProperty.Register(
        "InnerPadding", typeof(Thickness), typeof(InterpretationSectionControl), new FrameworkPropertyMetadata(new Thickness(0)));

        public Thickness InnerPadding
        {
            get => (Thickness)GetValue(InnerPaddingProperty);
            set => SetValue(InnerPaddingProperty, value);
        }

        /// <summary>
        /// These are the gradient colours: dark for the top section, mid for the middle sections
        /// and light for the bottom section.
        /// </summary>
        private readonly Color _lightColor, _midColor, _darkColor;
        private readonly List<Color> _colors;

        private readonly SolidColorBrush _lightBrush, _midBrush, _darkBrush;
        private readonly List<SolidColorBrush> _brushes;
        
        public InterpretationSectionControl()
        {
            // The unboxing casts need these resources to exist as Color values when the control is
            // constructed, so the application resources must be loaded first.
            _lightColor = (Color)Application.Current.Resources["PrimaryHueLightColor"];
            _midColor = (Color)Application.Current.Resources["PrimaryHueMidColor"];
            _darkColor = (Color)Application.Current.Resources["PrimaryHueDarkColor"];

            _lightBrush = Application.Current.Resources["PrimaryHueLightBrush"] as SolidColorBrush;
            _midBrush = Application.Current.Resources["PrimaryHueMidBrush"] as SolidColorBrush;
            _darkBrush = Application.Current.Resources["PrimaryHueDarkBrush"] as SolidColorBrush;

            _colors = new() { _lightColor, _midColor, _darkColor };

            _brushes = new() { _lightBrush, _midBrush, _darkBrush };

            InitializeComponent();

            // Every size is taken from ActualHeight and ActualWidth, so the sections are rebuilt
            // on each resize.
            SizeChanged += (s, e) => OnInterpretationsChanged();
        }

        /// <summary>
        /// Rebuilds the sections when the interpretations change.
        /// </summary>
        private static void InterpretationsChangedCallback(
            DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is InterpretationSectionControl c) c.OnInterpretationsChanged();
        }

        private void OnInterpretationsChanged()
        {
            // Clearing first means an empty input or a zero height leaves the control blank
            // instead of showing an old panel.
            Grid_Main.Children.Clear();

            if (Interpretations == null || !Interpretations.Any())
            {
                return;
            }

            int index = 1;
            double lastBorderBottom = 0;

            // The lowest Minimum and the highest Maximum set the overall scale, and each section
            // gets its share of totalSpan.
            double min = Interpretations.Select(x => x.Minimum).Min();
            double max = Interpretations.Select(x => x.Maximum).Max();
            double totalSpan = max - min;

            // Sizes come from ActualHeight and ActualWidth at the moment the interpretations
            // change, and they are recomputed whenever the control is resized.
            double height = ActualHeight - InnerPadding.Bottom - InnerPadding.Top;
            // Before the first layout ActualHeight is 0, so nothing is built until the SizeChanged
            // handler runs.
            if (height <= 0)
            {
                return;
            }
            // For example, with ActualHeight 500 and padding 10 at top and bottom, height is 480
            // and normalHeight is 48. That leaves 384 for the proportional part, with 48 added to
            // each end section.
            double normalHeight = height * 0.1;
            height = height - (normalHeight * 2);

            StackPanel stackPanel = new StackPanel { Width = ActualWidth, Height = ActualHeight };

            GradientStopCollection gradients = new();
            // Sorting by descending Minimum puts the highest range first, at the top of the stack
            // panel. index is 1-based and chooses the top, bottom or middle styling.
            foreach (InterpretationValueRange range in Interpretations.OrderByDescending(x => x.Minimum))
            {
                // A range covering half of totalSpan gets 0.5 × 384 = 192 in the example above.
                Border border = new Border { Width = ActualWidth, Height = (1 / totalSpan) * (range.Maximum - range.Minimum) * height };
                TextBlock block = new(){ FontSize = 30, Foreground = new SolidColorBrush(Colors.White), Text = AttributeHelper.GetDisplayAttributeStringFromEnum(range.Identifier).ToUpper() };
                block.HorizontalAlignment = HorizontalAlignment.Right;
                block.VerticalAlignment = VerticalAlignment.Center;
                block.Opacity = 0.5;
                border.Child = block;

                // In the example, a top range of 192 grows to 192 + 10 + 48 = 250. That gives
                // startBottom (500 − 250) / 500 = 0.5 and endBottom 1, so the dark stops fall at
                // 0.52 and 1.
                if (index == 1)
                {
                    border.Height += InnerPadding.Top;
                    border.Height += normalHeight;

                    // Offsets are fractions of ActualHeight measured up from the bottom, because
                    // lastBorderBottom sums the heights of the sections above.
                    double startBottom = ((1 / ActualHeight) * (ActualHeight - (lastBorderBottom + border.Height)));
                    double endBottom = ((1 / ActualHeight) * (ActualHeight - lastBorderBottom));

                    gradients.Add(new GradientStop(_darkColor, startBottom + 0.02));
                    gradients.Add(new GradientStop(_darkColor, endBottom));

                    block.VerticalAlignment = VerticalAlignment.Top;
                    block.Margin = new Thickness(0, InnerPadding.Top, InnerPadding.Right, 0);
                }
                else if (index == Interpretations.Count())
                {
                    border.Height += InnerPadding.Bottom;
                    border.Height += normalHeight;

                    double startBottom = ((1 / ActualHeight) * (ActualHeight - (lastBorderBottom + border.Height)));
                    double endBottom = ((1 / ActualHeight) * (ActualHeight - lastBorderBottom));

                    // This is the only light stop. The brush pads below its lowest stop, so light
                    // fills everything under this offset down to 0.
                    gradients.Add(new GradientStop(_lightColor, endBottom - 0.02));

                    block.VerticalAlignment = VerticalAlignment.Bottom;
                    block.Margin = new Thickness(0, 0, InnerPadding.Right, InnerPadding.Bottom);
                }
                else
                {
                    double startBottom = ((1 / ActualHeight) * (ActualHeight - (lastBorderBottom + border.Height)));
                    double endBottom = ((1 / ActualHeight) * (ActualHeight - lastBorderBottom));

                    // Inset by 0.02 at both edges, leaving a band of about 0.04 at each boundary
                    // where neighbouring colours blend.
                    gradients.Add(new GradientStop(_midColor, startBottom + 0.02));
                    gradients.Add(new GradientStop(_midColor, endBottom - 0.02));

                    block.Margin = new Thickness(0, 0, InnerPadding.Right, 0);
                }

                lastBorderBottom += border.Height;
                stackPanel.Children.Add(border);

                ++index;
            }

            // Stops were added from the top section downward in descending offset order, so they
            // are reordered into ascending offset order.
            gradients = new GradientStopCollection(gradients.OrderBy(x => x.Offset));
            // In relative coordinates, (0,1) is the bottom edge and (0,0) the top, so offset 0 is
            // at the bottom, which matches the offsets computed above.
            stackPanel.Background = new LinearGradientBrush(gradients, new Point(0, 1), new Point(0, 0));

            Grid_Main.Children.Add(stackPanel);
        }
    }
}
