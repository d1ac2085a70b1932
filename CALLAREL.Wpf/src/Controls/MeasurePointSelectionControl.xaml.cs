/*
 * Lays out a set of measure points in a single row or column and keeps two grid counts in step
 * with the orientation and the number of points. Changes to Orientation and to MeasurePoints, and
 * the Loaded event, all lead to UpdateOrientationLayout. That method sets UniformGridColumns,
 * UniformGridRows and the list box margin, and the two counts raise PropertyChanged so bindings
 * follow them. SelectedMeasurePoint binds two-way by default. SkinAnalysisType is copied onto each
 * ContinuousMeasurementChartControl as it loads.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CALLAREL.DataModel.Definitions.Enums;
using CALLAREL.Standard.ViewModels.Serializables.MeasurePoint;

namespace CALLAREL.Wpf.Controls
{
    public partial class MeasurePointSelectionControl : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// These are plain backing fields with notification, not dependency properties, and their
        /// setters raise PropertyChanged on every assignment, even when the value does not change.
        /// </summary>
        private int _UniformGridColumns = 0;
        public new event PropertyChangedEventHandler PropertyChanged;

        public int UniformGridColumns
        {
            get
            {
                return _UniformGridColumns;
            }
            set
            {
                _UniformGridColumns = value;
                this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(UniformGridColumns)));
            }
        }

        private int _UniformGridRows = 0;
        public int UniformGridRows
        {
            get
            {
                return _UniformGridRows;
            }
            set
            {
                _UniformGridRows = value;
                this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(UniformGridRows)));
            }
        }

        /// <summary>
        /// Defaults to Vertical. A default value never fires the change callback, so the Vertical
        /// layout is first applied by the Loaded handler and not by this registration.
        /// </summary>
        public static readonly DependencyProperty OrientationProperty = DependencyProperty.Register("Orientation", typeof(MeasurePointSelectionControlOrientation), typeof(MeasurePointSelectionControl), new FrameworkPropertyMetadata(MeasurePointSelectionControlOrientation.Vertical, new PropertyChangedCallback(OrientationPropertyChangedCallback)));
        public MeasurePointSelectionControlOrientation Orientation
        {
            get { return (MeasurePointSelectionControlOrientation)GetValue(OrientationProperty); }
            set { SetValue(OrientationProperty, value); }
        }

        public static readonly DependencyProperty SoftResetCommandProperty = DependencyProperty.Register("SoftResetCommand", typeof(ICommand), typeof(MeasurePointSelectionControl), new FrameworkPropertyMetadata(null));
        public ICommand SoftResetCommand
        {
            get { return (ICommand)GetValue(SoftResetCommandProperty); }
            set { SetValue(SoftResetCommandProperty, value); }
        }

        public static readonly DependencyProperty CanAddMeasurePointsProperty = DependencyProperty.Register("CanAddMeasurePoints", typeof(bool), typeof(MeasurePointSelectionControl), new FrameworkPropertyMetadata(false));
        public bool CanAddMeasurePoints
        {
            get { return (bool)GetValue(CanAddMeasurePointsProperty); }
            set { SetValue(CanAddMeasurePointsProperty, value); }
        }

        public static readonly DependencyProperty ShowMeasurePointLabelsProperty = DependencyProperty.Register("ShowMeasurePointLabels", typeof(bool), typeof(MeasurePointSelectionControl), new FrameworkPropertyMetadata(false));
        public bool ShowMeasurePointLabels
        {
            get { return (bool)GetValue(ShowMeasurePointLabelsProperty); }
            set { SetValue(ShowMeasurePointLabelsProperty, value); }
        }

        /// <summary>
        /// The callback fires only when the sequence itself is replaced. The item count is read at
        /// that moment, so the grid size reflects the sequence as it was then.
        /// </summary>
        public static readonly DependencyProperty MeasurePointsProperty = DependencyProperty.Register("MeasurePoints", typeof(IEnumerable<IMeasurePointViewModel>), typeof(MeasurePointSelectionControl), new FrameworkPropertyMetadata(null, new PropertyChangedCallback(MeasurePointsPropertyChangedCallback)));
        public IEnumerable<IMeasurePointViewModel> MeasurePoints
        {
            get { return (IEnumerable<IMeasurePointViewModel>)GetValue(MeasurePointsProperty); }
            set { SetValue(MeasurePointsProperty, value); }
        }

        /// <summary>
        /// Binds two-way by default, so a selection made inside the control is written back to the
        /// bound source without the binding asking for TwoWay.
        /// </summary>
        public static readonly DependencyProperty SelectedMeasurePointProperty = DependencyProperty.Register("SelectedMeasurePoint", typeof(IMeasurePointViewModel), typeof(MeasurePointSelectionControl), new FrameworkPropertyMetadata(null, new PropertyChangedCallback(SelectedMeasurePointPropertyChangedCallback)){ BindsTwoWayByDefault = true });
        public IMeasurePointViewModel SelectedMeasurePoint
        {
            get { return (IMeasurePointViewModel)GetValue(SelectedMeasurePointProperty); }
            set { SetValue(SelectedMeasurePointProperty, value); }
        }

        public static readonly DependencyProperty SkinAnalysisTypeProperty = DependencyProperty.Register("SkinAnalysisType", typeof(SkinAnalysisType), typeof(MeasurePointSelectionControl), new FrameworkPropertyMetadata(SkinAnalysisType.Moisture));
        public SkinAnalysisType SkinAnalysisType
        {
            get { return (SkinAnalysisType)GetValue(SkinAnalysisTypeProperty); }
            set { SetValue(SkinAnalysisTypeProperty, value); }
        }

        /// <summary>
        /// Loaded is hooked before InitializeComponent, so the first layout pass runs after the
        /// named list box exists and after the initial property values are in place.
        /// </summary>
        public MeasurePointSelectionControl()
        {
            Loaded += MeasurePointSelectionControl_Loaded;

            InitializeComponent();
        }

        void MeasurePointSelectionControl_Loaded(object sender, RoutedEventArgs e)
        {
            UpdateOrientationLayout();
        }

        /// <summary>
        /// The dependency property system requires these callbacks to be static. Each one casts the
        /// sender back to this control and forwards to an instance method.
        /// </summary>
        private static void OrientationPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is MeasurePointSelectionControl control)
            {
                control.OrientationPropertyChanged();
            }
        }
        protected void OrientationPropertyChanged()
        {
            UpdateOrientationLayout();
        }

        private static void MeasurePointsPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is MeasurePointSelectionControl control)
            {
                control.MeasurePointsPropertyChanged();
            }
        }
        protected void MeasurePointsPropertyChanged()
        {
            UpdateOrientationLayout();
        }

        private static void SelectedMeasurePointPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is MeasurePointSelectionControl control)
            {
                control.SelectedMeasurePointPropertyChanged();
            }
        }
        protected void SelectedMeasurePointPropertyChanged()
        {
        }

        /// <summary>
        /// Vertical gives one column with one row per point, and Horizontal gives one row with one
        /// column per point. For example, four points laid out horizontally yield 4 columns by 1
        /// row. A null MeasurePoints counts as 1, while an empty sequence gives 0. Count() walks
        /// the sequence on each call. An orientation outside these two cases leaves the counts and
        /// the margin unchanged.
        /// </summary>
        private void UpdateOrientationLayout()
        {
            switch (Orientation)
            {
                case MeasurePointSelectionControlOrientation.Vertical:
                    UniformGridColumns = 1;
                    UniformGridRows = MeasurePoints == null ? 1 : MeasurePoints.Count();
                    // The 20-unit gap goes on the top edge in the vertical layout and on the left
                    // edge in the horizontal one.
                    ListBox_MeasurePoints.Margin = new Thickness(0, 20, 0, 0);
                    break;
                case MeasurePointSelectionControlOrientation.Horizontal:
                    UniformGridColumns = MeasurePoints == null ? 1 : MeasurePoints.Count();
                    UniformGridRows = 1;
                    ListBox_MeasurePoints.Margin = new Thickness(20, 0, 0, 0);
                    break;
            }
        }

        /// <summary>
        /// Copies the value once per Loaded event, so the chart holds whatever SkinAnalysisType was
        /// at that moment. A sender of any other type is ignored.
        /// </summary>
        private void ContinuousMeasurementChartControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (sender is ContinuousMeasurementChartControl chartControl)
            {
                chartControl.SkinAnalysisType = SkinAnalysisType;
            }
        }
    }
}
