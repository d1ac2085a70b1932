/*
 * A user control that shows an optional icon and a text label, sizing the icon box and the spacing
 * between the two from the font size. FontSize (default 16 for this type) and IconSizeFactor
 * (default 1.2) feed UpdateViewboxSize, which sets the square ViewboxWidth and ViewboxHeight
 * through the base class's SetPropertyWhenChanged. A font size change also reruns UpdateMargins.
 * Margins are worked out in the constructor, again when IconLabel_Loaded runs, and on each font
 * size change. Setting Icon, PackIcon or Label on its own does not recompute them. Both change
 * callbacks do nothing in design mode.
 */
using System.ComponentModel;
using System.Windows;
using MahApps.Metro.IconPacks;


namespace JALDATIX.Wpf.UI.Controls
{
    /// <summary>
    /// Controls held IconLabelControl. It's a combination of Label and Icon which adjust Icon size and margin linked to Font.
    /// Icon can be PackIcon (MahApps), Path, Image or Any object which will be display as inline element of a button.
    /// When containing an icon, size is set with FontSize and iconFactorSize.
    /// </summary>
    public partial class IconLabelControl : NotifierUserControl
    {
        /// <summary>
        /// Backing field written only by UpdateViewboxSize; it always holds the same value as
        /// _ViewboxHeight.
        /// </summary>
        private double _ViewboxWidth;
        public double ViewboxWidth
        {
            get => _ViewboxWidth;
            // A plain CLR property routed through the base class setter, not a dependency
            // property, so it cannot be styled or animated like the properties below.
            set => SetPropertyWhenChanged(ref _ViewboxWidth, value);
        }

        private double _ViewboxHeight;
        public double ViewboxHeight
        {
            get => _ViewboxHeight;
            set => SetPropertyWhenChanged(ref _ViewboxHeight, value);
        }


        /// <summary>
        /// Worked out on each read and raises no change notification itself; null and empty both
        /// mean no label, while whitespace-only text counts as a label.
        /// </summary>
        public bool HasLabel
            => !string.IsNullOrEmpty(Label);

        /// <summary>
        /// A PackIcon left at the enum's default value counts as no pack icon, so that default kind
        /// never makes HasIcon true on its own. Any non-null Icon object does.
        /// </summary>
        public bool HasIcon
            => PackIcon != default || Icon is not null;


        public double IconSizeFactor
        {
            get => (double)GetValue(IconSizeFactorProperty);
            set => SetValue(IconSizeFactorProperty, value);
        }
        /// <summary>
        /// The default of 1.2 combined with the default font size of 16 gives a 19.2 by 19.2
        /// viewbox.
        /// </summary>
        public static readonly DependencyProperty IconSizeFactorProperty = DependencyProperty.Register(nameof(IconSizeFactor),
                                                                                                       typeof(double),
                                                                                                       typeof(IconLabelControl),
                                                                                                       new FrameworkPropertyMetadata(1.2d,
                                                                                                                                     IconSizeFactorPropertyChangedCallback));



        public PackIconMaterialKind PackIcon
        {
            get => (PackIconMaterialKind)GetValue(PackIconProperty);
            set => SetValue(PackIconProperty, value);
        }
        /// <summary>
        /// Has no change callback, so a new PackIcon does not update the margins until Loaded or a
        /// font size change.
        /// </summary>
        public static readonly DependencyProperty PackIconProperty = DependencyProperty.Register(nameof(PackIcon),
                                                                                                 typeof(PackIconMaterialKind),
                                                                                                 typeof(IconLabelControl),
                                                                                                 new FrameworkPropertyMetadata(default(PackIconMaterialKind)));

        public PackIconFlipOrientation PackIconFlip
        {
            get => (PackIconFlipOrientation)GetValue(PackIconFlipProperty);
            set => SetValue(PackIconFlipProperty, value);
        }
        public static readonly DependencyProperty PackIconFlipProperty = DependencyProperty.Register(nameof(PackIconFlip),
                                                                                                     typeof(PackIconFlipOrientation),
                                                                                                     typeof(IconLabelControl),
                                                                                                     new FrameworkPropertyMetadata(default(PackIconFlipOrientation)));

        public object Icon
        {
            get => GetValue(IconProperty);
            set => SetValue(IconProperty, value);
        }
        public static readonly DependencyProperty IconProperty = DependencyProperty.Register(nameof(Icon),
                                                                                             typeof(object),
                                                                                             typeof(IconLabelControl),
                                                                                             new FrameworkPropertyMetadata(default(object)));

        public string Label
        {
            get => (string)GetValue(LabelProperty);
            set => SetValue(LabelProperty, value);
        }
        public static readonly DependencyProperty LabelProperty = DependencyProperty.Register(nameof(Label),
                                                                                              typeof(string),
                                                                                              typeof(IconLabelControl),
                                                                                              new FrameworkPropertyMetadata(default(string)));

        public TextTrimming TextTrimming
        {
            get => (TextTrimming)GetValue(TextTrimmingProperty);
            set => SetValue(TextTrimmingProperty, value);
        }
        public static readonly DependencyProperty TextTrimmingProperty = DependencyProperty.Register(nameof(TextTrimming),
                                                                                                     typeof(TextTrimming),
                                                                                                     typeof(IconLabelControl),
                                                                                                     new FrameworkPropertyMetadata(default(TextTrimming)));

        public TextWrapping TextWrapping
        {
            get => (TextWrapping)GetValue(TextWrappingProperty);
            set => SetValue(TextWrappingProperty, value);
        }
        public static readonly DependencyProperty TextWrappingProperty = DependencyProperty.Register(nameof(TextWrapping),
                                                                                                     typeof(TextWrapping),
                                                                                                     typeof(IconLabelControl),
                                                                                                     new FrameworkPropertyMetadata(TextWrapping.NoWrap));

        public Thickness LabelMargin
        {
            get => (Thickness)GetValue(LabelMarginProperty);
            set => SetValue(LabelMarginProperty, value);
        }
        /// <summary>
        /// UpdateMargins writes this with SetValue as a local value, so a margin set by a consumer
        /// is replaced whenever a recalculation takes a branch that assigns it.
        /// </summary>
        public static readonly DependencyProperty LabelMarginProperty = DependencyProperty.Register(nameof(LabelMargin),
                                                                                                    typeof(Thickness),
                                                                                                    typeof(IconLabelControl),
                                                                                                    new FrameworkPropertyMetadata(new Thickness(0d)));

        public Thickness IconMargin
        {
            get => (Thickness)GetValue(IconMarginProperty);
            set => SetValue(IconMarginProperty, value);
        }
        public static readonly DependencyProperty IconMarginProperty = DependencyProperty.Register(nameof(IconMargin),
                                                                                                     typeof(Thickness),
                                                                                                     typeof(IconLabelControl),
                                                                                                     new FrameworkPropertyMetadata(new Thickness(0d)));

        static IconLabelControl()
        {
            // Overrides the inherited FontSize default and adds a callback for this type and its
            // subclasses only, so viewbox and margins follow font size changes.
            FontSizeProperty.OverrideMetadata(typeof(IconLabelControl),
                                              new FrameworkPropertyMetadata(16d, FontSizePropertyChangedCallback));
        }


        public IconLabelControl() : base()
        {
            // Runs before the size and margin updates so the XAML content exists when the bound
            // values are first set.
            InitializeComponent();

            // Gives a starting viewbox from the defaults (16 × 1.2 = 19.2), because the callbacks
            // only fire on later changes.
            UpdateViewboxSize();
            // Icon and Label set in markup are usually not applied yet at this point, so HasIcon
            // is normally false here and both margins are set to zero.
            UpdateMargins();
        }


        private void IconLabel_Loaded(object sender, RoutedEventArgs e)
        {
            // Recomputes the margins once markup values such as Icon, PackIcon and Label are in
            // place, which the constructor call could not see.
            UpdateMargins();
        }


        /// <summary>
        /// Callback property for font size changes
        /// </summary>
        /// <param name="sender">IconLabelControl object</param>
        /// <param name="e">Arguments</param>
        private static void FontSizePropertyChangedCallback(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            // In design mode the viewbox and margins keep the values computed in the constructor.
            if (sender is IconLabelControl control && !DesignerProperties.GetIsInDesignMode(control))
                control.FontSizeChanged();
        }

        /// <summary>
        /// Callback property for icon size factor changes
        /// </summary>
        /// <param name="sender">IconLabelControl object</param>
        /// <param name="e">Arguments</param>
        private static void IconSizeFactorPropertyChangedCallback(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            if (sender is IconLabelControl control && !DesignerProperties.GetIsInDesignMode(control))
                control.IconSizeFactorChanged();
        }

        /// <summary>
        /// React to a change on font size
        /// </summary>
        protected virtual void FontSizeChanged()
        {
            // The viewbox is updated before the margins. Neither depends on the other, since both
            // read FontSize directly.
            UpdateViewboxSize();
            UpdateMargins();
        }

        /// <summary>
        /// React to a change on icon size factor
        /// </summary>
        protected virtual void IconSizeFactorChanged()
        {
            // The icon size factor affects only the viewbox; the margins depend on FontSize alone.
            UpdateViewboxSize();
        }


        /// <summary>
        /// Update ViewboxSize based on <see cref="System.Windows.Controls.Control.FontSize" />
        /// </summary>
        private void UpdateViewboxSize()
        {
            // For example, FontSize 20 with IconSizeFactor 1.2 gives a 24 by 24 viewbox. A factor
            // of 0 collapses the icon box to zero size.
            ViewboxWidth = FontSize * IconSizeFactor;
            ViewboxHeight = FontSize * IconSizeFactor;
        }

        private void UpdateMargins()
        {
            // With no icon, both margins are reset to zero so the label sits flush. With an icon
            // but no label, neither branch runs and the margins keep their previous values.
            if (!HasIcon)
            {
                LabelMargin = new(0d);
                IconMargin = new(0d);
            }
            else if (HasLabel && HasIcon)
            {
                // Pulls the icon left by a quarter of the font size and pushes the label right by
                // half. For FontSize 16 that is -4 for the icon and 8 for the label.
                IconMargin = new(FontSize / 4 * -1, 0, 0, 0);
                LabelMargin = new(FontSize / 2, 0, 0, 0);
            }
        }
    }
}
