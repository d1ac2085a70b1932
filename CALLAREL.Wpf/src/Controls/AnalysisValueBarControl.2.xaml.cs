/*
 * Declares the bindable settings of a user control that takes a sequence of interpretation range
 * view models. Alongside the sequence are four boolean flags: interpretation details, measure
 * point, uniform range display and value animation. Each setting is a dependency property with a
 * plain CLR wrapper that reads and writes through GetValue and SetValue. None of them registers a
 * change callback, so setting one runs no code in this class.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using CALLAREL.Standard.ViewModels.Serializables.MeasurementInterpretation;

namespace CALLAREL.Wpf.Controls
{
    /// <summary>
    /// Interaktionslogik für AnalysisValueBarControl.xaml
    /// </summary>
    public partial class AnalysisValueBarItemsControl : UserControl, INotifyPropertyChanged
    {
        #region Event declarations

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region Dependency Properties

        /// <summary>
        /// Registered with empty metadata, so the default is null and anything reading
        /// InterpretationRanges has to cope with a null sequence as well as an empty one.
        /// </summary>
        public static readonly DependencyProperty InterpretationRangesProperty =
                    DependencyProperty.Register(nameof(InterpretationRanges),
                        typeof(IEnumerable<MeasurementInterpretationRangeViewModel>),
                        typeof(AnalysisValueBarItemsControl),
                        new FrameworkPropertyMetadata());

        public IEnumerable<MeasurementInterpretationRangeViewModel> InterpretationRanges
        {
            get => (IEnumerable<MeasurementInterpretationRangeViewModel>)GetValue(InterpretationRangesProperty);
            set => SetValue(InterpretationRangesProperty, value);
        }


        /// <summary>
        /// Defaults to true when nothing sets it.
        /// </summary>
        public static readonly DependencyProperty ShowInterpretationDetailsProperty =
                    DependencyProperty.Register(nameof(ShowInterpretationDetails),
                        typeof(bool),
                        typeof(AnalysisValueBarItemsControl),
                        new FrameworkPropertyMetadata(true));

        public bool ShowInterpretationDetails
        {
            get => (bool)GetValue(ShowInterpretationDetailsProperty);
            set => SetValue(ShowInterpretationDetailsProperty, value);
        }


        /// <summary>
        /// Defaults to false here, while the ShowMeasurePoint of AnalysisValueBarControl defaults
        /// to true, so the two controls differ unless a value is set explicitly.
        /// </summary>
        public static readonly DependencyProperty ShowMeasurePointProperty =
                    DependencyProperty.Register(nameof(ShowMeasurePoint),
                        typeof(bool),
                        typeof(AnalysisValueBarItemsControl),
                        new FrameworkPropertyMetadata(false));

        public bool ShowMeasurePoint
        {
            get => (bool)GetValue(ShowMeasurePointProperty);
            set => SetValue(ShowMeasurePointProperty, value);
        }



        /// <summary>
        /// Defaults to true, matching the ShowRangesUniform default of AnalysisValueBarControl.
        /// </summary>
        public static readonly DependencyProperty ShowRangesUniformProperty =
                    DependencyProperty.Register(nameof(ShowRangesUniform),
                        typeof(bool),
                        typeof(AnalysisValueBarItemsControl),
                        new FrameworkPropertyMetadata(true));

        public bool ShowRangesUniform
        {
            get => (bool)GetValue(ShowRangesUniformProperty);
            set => SetValue(ShowRangesUniformProperty, value);
        }


        /// <summary>
        /// Defaults to false, so values are not animated unless this is switched on.
        /// </summary>
        public static readonly DependencyProperty AnimateValueProperty =
                    DependencyProperty.Register(nameof(AnimateValue),
                        typeof(bool),
                        typeof(AnalysisValueBarItemsControl),
                        new FrameworkPropertyMetadata(false));

        public bool AnimateValue
        {
            get => (bool)GetValue(AnimateValueProperty);
            set => SetValue(AnimateValueProperty, value);
        }

        #endregion

        /// <summary>
        /// InitializeComponent loads the XAML half of this partial class and must run before any
        /// named elements from that markup are used.
        /// </summary>
        public AnalysisValueBarItemsControl()
        {
            InitializeComponent();
        }
    }
}
