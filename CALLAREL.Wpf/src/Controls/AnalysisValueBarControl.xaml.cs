/*
 * Shows the value of one interpretation range as a relative position that is moved by animation.
 * On load, and whenever InterpretationRange, ShowRangesUniform or AnimateValue changes,
 * UpdateInterpretationRange asks the range view model for a relative position, either uniform or
 * plain. It animates the ValueInternal dependency property toward that position. It also copies
 * the range's Value into DisplayValue, which is an ordinary property that raises PropertyChanged.
 * The animation lasts one second with an ease-out when AnimateValue is true; otherwise it has zero
 * duration, so the value jumps.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using CALLAREL.Standard.ViewModels.Serializables.MeasurementInterpretation;

namespace CALLAREL.Wpf.Controls
{
    /// <summary>
    /// Interaktionslogik für AnalysisValueBarControl.xaml
    /// </summary>
    public partial class AnalysisValueBarControl : UserControl, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        #region Values

        /// <summary>
        /// Backing field for DisplayValue. The setter makes no equality check, so every assignment
        /// raises PropertyChanged, even one with an unchanged value.
        /// </summary>
        double? _DisplayValue;
        public double? DisplayValue
        {
            get => _DisplayValue;
            set
            {
                _DisplayValue = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(DisplayValue)));
            }
        }

        /// <summary>
        /// Holds the animated relative position, with a default of 0.0. Changes go through
        /// OnValueInternalChangedCallback to the virtual ValueInternalPropertyChanged, which is
        /// empty here but can be overridden.
        /// </summary>
        public static readonly DependencyProperty ValueInternalProperty =
            DependencyProperty.Register(nameof(ValueInternal),
                typeof(double),
                typeof(AnalysisValueBarControl),
                new FrameworkPropertyMetadata(0.0, OnValueInternalChangedCallback));

        public double ValueInternal
        {
            get => (double)GetValue(ValueInternalProperty);
            set => SetValue(ValueInternalProperty, value);
        }


        public static readonly DependencyProperty ShowInterpretationDetailsProperty =
            DependencyProperty.Register(nameof(ShowInterpretationDetails), 
                typeof(bool),
                typeof(AnalysisValueBarControl),
                new FrameworkPropertyMetadata(true));

        public bool ShowInterpretationDetails
        {
            get => (bool)GetValue(ShowInterpretationDetailsProperty);
            set => SetValue(ShowInterpretationDetailsProperty, value);
        }

        public static readonly DependencyProperty ShowMeasurePointProperty =
                    DependencyProperty.Register(nameof(ShowMeasurePoint),
                        typeof(bool),
                        typeof(AnalysisValueBarControl),
                        new FrameworkPropertyMetadata(true));

        public bool ShowMeasurePoint
        {
            get => (bool)GetValue(ShowMeasurePointProperty);
            set => SetValue(ShowMeasurePointProperty, value);
        }


        public static readonly DependencyProperty InterpretationRangeProperty =
                    DependencyProperty.Register(nameof(InterpretationRange),
                        typeof(MeasurementInterpretationRangeViewModel),
                        typeof(AnalysisValueBarControl),
                        new FrameworkPropertyMetadata(null, OnInterpretationRangeChangedCallback));

        /// <summary>
        /// The setter moves the ValueChanged subscription from the old range to the new one. WPF
        /// bindings and direct SetValue calls skip this CLR wrapper, so the subscription only moves
        /// when code assigns through the property. OnInterpretationRangeChangedCallback still runs
        /// in every case.
        /// </summary>
        public MeasurementInterpretationRangeViewModel InterpretationRange
        {
            get => (MeasurementInterpretationRangeViewModel)GetValue(InterpretationRangeProperty);
            set
            {
                // The old range is unhooked before the value is replaced, so a range that is no
                // longer shown stops calling into this control.
                if (InterpretationRange != null)
                    InterpretationRange.ValueChanged -= InterpretationRange_ValueChanged;

                SetValue(InterpretationRangeProperty, value);

                if (value != null)
                    value.ValueChanged += InterpretationRange_ValueChanged;
            }
        }

        private void InterpretationRange_ValueChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Defaults to true. A change reruns UpdateInterpretationRange, so the bar moves between
        /// the uniform and the plain relative position.
        /// </summary>
        public static readonly DependencyProperty ShowRangesUniformProperty =
		    DependencyProperty.Register(nameof(ShowRangesUniform),
		    typeof(bool),
		    typeof(AnalysisValueBarControl),
		    new FrameworkPropertyMetadata(true, OnShowRangesUniformChangedCallback));

        public bool ShowRangesUniform
        {
            get => (bool)GetValue(ShowRangesUniformProperty);
            set => SetValue(ShowRangesUniformProperty, value);
        }


        public static readonly DependencyProperty AnimateValueProperty =
                    DependencyProperty.Register(nameof(AnimateValue),
                        typeof(bool),
                        typeof(AnalysisValueBarControl),
                        new FrameworkPropertyMetadata(false, OnAnimateValueChangedCallback));

        public bool AnimateValue
        {
            get => (bool)GetValue(AnimateValueProperty);
            set => SetValue(AnimateValueProperty, value);
        }

        #endregion

        #region Initalization

        public AnalysisValueBarControl()
        {
            // The Loaded handler is attached before the XAML is initialised, so it is in place
            // before the control can be loaded.
            Loaded += AnalysisValueBarControl_Loaded;
            InitializeComponent();
        }

        private void AnalysisValueBarControl_Loaded(object sender, RoutedEventArgs e)
        {
            UpdateVisualization();
            // If UpdateVisualization just started an animation, that animation takes precedence
            // over this local value while it holds. With no range set, ValueInternal becomes
            // 0.00001 instead of staying at its 0.0 default.
            ValueInternal = 0.00001; 
        }

        #endregion

        #region Event Handling

        /// <summary>
        /// Each static callback casts the sender to this control and forwards to the matching
        /// virtual instance method, which subclasses can override.
        /// </summary>
        private static void OnValueInternalChangedCallback(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            if (sender is AnalysisValueBarControl instance)
                instance.ValueInternalPropertyChanged();
        }

        private static void OnInterpretationRangeChangedCallback(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            if (sender is AnalysisValueBarControl instance)
                instance.InterpretationRangePropertyChanged();
        }

        private static void OnShowRangesUniformChangedCallback(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            if (sender is AnalysisValueBarControl instance)
                instance.ShowRangesUniformPropertyChanged();
        }

        private static void OnAnimateValueChangedCallback(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            if (sender is AnalysisValueBarControl instance)
                instance.AnimateValuePropertyChanged();
        }

        #endregion

        private void UpdateVisualization()
        {
            UpdateInterpretationRange();
        }

        private void AnimateValueInternal(double value)
        {
            // Only To is set, so the animation starts from the current effective value of
            // ValueInternal. A new target reached while an earlier animation is running therefore
            // continues from wherever the bar is at that moment.
            var animation = new DoubleAnimation
            {
                To = value
            };

            if (AnimateValue)
            {
                // CircleEase with EaseOut moves fast at first and slows down near the target over
                // the full second.
                animation.Duration = new Duration(TimeSpan.FromMilliseconds(1000));
                animation.EasingFunction = new CircleEase { EasingMode = EasingMode.EaseOut };
            }
            else
            {
                // With a zero duration the value still goes through an animation, so it lands on
                // the target at once. The animated value keeps taking precedence over any local
                // value of ValueInternal afterwards.
                animation.Duration = new Duration(TimeSpan.FromMilliseconds(0));
            }


            BeginAnimation(ValueInternalProperty, animation);
        }

        #region DepedencyProeprty Changed

        protected virtual void ValueInternalPropertyChanged()
        {
        }

        protected virtual void InterpretationRangePropertyChanged()
        {
            UpdateInterpretationRange();
        }

        protected virtual void ShowRangesUniformPropertyChanged()
        {
            UpdateInterpretationRange();
        }

        protected virtual void AnimateValuePropertyChanged()
        {
            // Toggling AnimateValue recomputes and starts the animation again toward the same
            // target. The new setting applies from this update on.
            UpdateInterpretationRange();
        }

		#endregion

		private void UpdateInterpretationRange()
		{
			// With no range, the method returns early and ValueInternal and DisplayValue keep
			// whatever they last held.
			if (InterpretationRange == null)
				return;

			double relativeValueInRange = 0.0;
			// Example: if the view model's chosen method returns 0.25 and AnimateValue is true,
			// ValueInternal moves from its current value to 0.25 over one second.
			if (ShowRangesUniform)
			{
				relativeValueInRange = InterpretationRange.GetUniformRelativePositionOfValueInRange();
			}
			else
			{
				relativeValueInRange = InterpretationRange.GetRelativePositionOfValueInRange();
			}

			AnimateValueInternal(relativeValueInRange);

			// DisplayValue takes the final value at once, while ValueInternal may still be on its
			// way to the matching position.
			DisplayValue = InterpretationRange.Value;
		}
    }
}
