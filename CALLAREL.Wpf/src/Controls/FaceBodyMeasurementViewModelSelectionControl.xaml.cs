/*
 * Shows FaceBodyMeasurementViewModel items as a single row or column, keeps one of them selected
 * and raises SelectedViewModelChanged whenever the selection changes. ViewModels and
 * SelectedWrapper work as in the image selection control: a new collection re-picks the flagged or
 * first item, and the selection callback raises the event. Orientation drives
 * UpdateOrientationLayout, which sets UniformGridColumns and UniformGridRows, announced through
 * PropertyChanged, and the margin of the named list box. That method runs on Loaded and on each
 * Orientation change. SkinAnalysisType is handed to each ContinuousMeasurementChartControl as that
 * chart loads.
 */
using LiveChartsCore.Drawing;
using CALLAREL.DataModel.Definitions.Enums;
using CALLAREL.Standard.ViewModels.Entities.Take;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace CALLAREL.Wpf.Controls
{
    /// <summary>
    /// Interaction logic for FaceBodyMeasurementViewModelSelectionControl.xaml
    /// </summary>
    public partial class FaceBodyMeasurementViewModelSelectionControl : UserControl, INotifyPropertyChanged
    {
        #region Properties
        /// <summary>
        /// Backing fields for plain CLR properties, not dependency properties, so bindings learn of
        /// changes only through the PropertyChanged event raised in the setters.
        /// </summary>
        private int _UniformGridColumns;
        public int UniformGridColumns
        {
            get => _UniformGridColumns;
            // Raises PropertyChanged on every assignment, even when the value is unchanged, and
            // the UniformGridRows setter does the same.
            set
            {
                _UniformGridColumns = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(UniformGridColumns)));
            }
        }

        private int _UniformGridRows;
        public int UniformGridRows
        {
            get => _UniformGridRows;
            set
            {
                _UniformGridRows = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(UniformGridRows)));
            }
        }
        #endregion

        #region Dependency Properties
        /// <summary>
        /// Vertical by default; the callback fires only on a later change, so the Loaded handler
        /// applies the layout for the default instead.
        /// </summary>
        public static readonly DependencyProperty OrientationProperty = DependencyProperty.Register(nameof(Orientation),
                                                                                                    typeof(MeasurePointSelectionControlOrientation),
                                                                                                    typeof(FaceBodyMeasurementViewModelSelectionControl),
                                                                                                    new FrameworkPropertyMetadata(MeasurePointSelectionControlOrientation.Vertical,
                                                                                                                                  OrientationPropertyChangedCallback));

        /// <summary>
        /// Neither this property nor SkinAnalysisType has a change callback, so nothing in this
        /// class reacts when they change.
        /// </summary>
        public static readonly DependencyProperty ShowMeasurePointLabelsProperty = DependencyProperty.Register(nameof(ShowMeasurePointLabels),
                                                                                                          typeof(bool),
                                                                                                          typeof(FaceBodyMeasurementViewModelSelectionControl),
                                                                                                          new FrameworkPropertyMetadata(false));

        public static readonly DependencyProperty ViewModelsProperty = DependencyProperty.Register(nameof(ViewModels),
                                                                                                  typeof(IEnumerable<FaceBodyMeasurementViewModel>),
                                                                                                  typeof(FaceBodyMeasurementViewModelSelectionControl),
                                                                                                  new FrameworkPropertyMetadata(null, ViewModelsPropertyChangedCallback));

        public static readonly DependencyProperty SelectedWrapperProperty = DependencyProperty.Register(nameof(SelectedWrapper),
                                                                                                typeof(FaceBodyMeasurementViewModel),
                                                                                                typeof(FaceBodyMeasurementViewModelSelectionControl),
                                                                                                new FrameworkPropertyMetadata(null, SelectedWrapperPropertyChangedCallback));

        public static readonly DependencyProperty SkinAnalysisTypeProperty = DependencyProperty.Register(nameof(SkinAnalysisType),
                                                                                            typeof(SkinAnalysisType),
                                                                                            typeof(FaceBodyMeasurementViewModelSelectionControl),
                                                                                            new FrameworkPropertyMetadata(default(SkinAnalysisType)));


        public MeasurePointSelectionControlOrientation Orientation
        {
            get => (MeasurePointSelectionControlOrientation)GetValue(OrientationProperty);
            set => SetValue(OrientationProperty, value);
        }

        public bool ShowMeasurePointLabels
        {
            get => (bool)GetValue(ShowMeasurePointLabelsProperty);
            set => SetValue(ShowMeasurePointLabelsProperty, value);
        }

        public IEnumerable<FaceBodyMeasurementViewModel> ViewModels
        {
            get => (IEnumerable<FaceBodyMeasurementViewModel>)GetValue(ViewModelsProperty);
            set => SetValue(ViewModelsProperty, value);
        }

        public FaceBodyMeasurementViewModel SelectedWrapper
        {
            get => (FaceBodyMeasurementViewModel)GetValue(SelectedWrapperProperty);
            set => SetValue(SelectedWrapperProperty, value);
        }

        public SkinAnalysisType SkinAnalysisType
        {
            get => (SkinAnalysisType)GetValue(SkinAnalysisTypeProperty);
            set => SetValue(SkinAnalysisTypeProperty, value);
        }

        #endregion

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raised with the current SelectedWrapper after each effective change of that property,
        /// including changes made by ViewModelsPropertyChanged.
        /// </summary>
        public event EventHandler<SelectedViewModelChangedEventArgs> SelectedViewModelChanged;

        public FaceBodyMeasurementViewModelSelectionControl()
        {
            this.Loaded += FaceBodyMeasurementViewModelSelectionControl_Loaded;
            InitializeComponent();
        }

        private void FaceBodyMeasurementViewModelSelectionControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Needed because the Orientation callback does not run for the default value, and
            // ViewModels may already be set by load time, so the item count is taken here.
            UpdateOrientationLayout();
        }

        private static void OrientationPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is FaceBodyMeasurementViewModelSelectionControl faceBodyMeasurementViewModelSelectionControl)
            {
                faceBodyMeasurementViewModelSelectionControl.OrientationPropertyChanged();
            }
        }

        protected void OrientationPropertyChanged()
        {
            UpdateOrientationLayout();
        }

        private static void ViewModelsPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is FaceBodyMeasurementViewModelSelectionControl faceBodyMeasurementViewModelSelectionControl)
            {
                faceBodyMeasurementViewModelSelectionControl.ViewModelsPropertyChanged();
            }
        }

        protected void ViewModelsPropertyChanged()
        {
            // A null collection leaves the current selection as it is. An empty one makes
            // FirstOrDefault return null, which clears the selection and raises the event if an
            // item was selected.
            if (ViewModels != null)
            {
                // Inital selected view model
                var selectedViewModel = this.ViewModels.Where(x => x.IsSelected).FirstOrDefault();
                if (selectedViewModel != null)
                {
                    this.SelectedWrapper = selectedViewModel;
                }
                else
                {
                    this.SelectedWrapper = this.ViewModels.FirstOrDefault();
                }
            }
        }

        private static void SelectedWrapperPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is FaceBodyMeasurementViewModelSelectionControl faceBodyMeasurementViewModelSelectionControl)
            {
                faceBodyMeasurementViewModelSelectionControl.SelectedWrapperPropertyChanged();
            }
        }

        protected void SelectedWrapperPropertyChanged()
        {
            OnSelectedWrapperChanged();
        }

        /// <summary>
        /// Builds a one-column or one-row grid sized to the item count. With five view models,
        /// Vertical gives 1 column by 5 rows and a 20-unit top margin, and Horizontal gives 5
        /// columns by 1 row and a 20-unit left margin. A null ViewModels counts as 1, and an empty
        /// one gives 0. The count is read only when this method runs, so assigning ViewModels alone
        /// does not resize the grid. An Orientation outside the two cases leaves everything as it
        /// was.
        /// </summary>
        private void UpdateOrientationLayout()
        {
            switch (this.Orientation)
            {
                case MeasurePointSelectionControlOrientation.Vertical:
                    this.UniformGridColumns = 1;
                    // Count() walks the whole sequence when it is not a collection type, so a lazy
                    // IEnumerable is enumerated here in addition to any binding.
                    this.UniformGridRows = (this.ViewModels != null) ? this.ViewModels.Count() : 1;
                    this.ListBox_MeasurePoints.Margin = new Thickness(0, 20, 0, 0);
                    break;
                case MeasurePointSelectionControlOrientation.Horizontal:
                    this.UniformGridColumns = (this.ViewModels != null) ? this.ViewModels.Count() : 1;
                    this.UniformGridRows = 1;
                    this.ListBox_MeasurePoints.Margin = new Thickness(20, 0, 0, 0);
                    break;
            }
        }

        /// <summary>
        /// Handler for chart controls raising Loaded. It copies SkinAnalysisType once at load time,
        /// so a later change to this control's SkinAnalysisType does not reach charts that have
        /// already loaded. Senders of other types are ignored.
        /// </summary>
        private void ContinuousMeasurementChartControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (sender is ContinuousMeasurementChartControl chartControl)
            {
                chartControl.SkinAnalysisType = this.SkinAnalysisType;
            }
        }

        /// <summary>
        /// Passes SelectedWrapper as read after the change, which may be null.
        /// </summary>
        private void OnSelectedWrapperChanged()
        {
            SelectedViewModelChanged?.Invoke(this, new SelectedViewModelChangedEventArgs(this.SelectedWrapper));
        }
    }
}
