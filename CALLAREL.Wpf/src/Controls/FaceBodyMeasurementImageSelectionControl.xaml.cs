/*
 * Lets a user pick one FaceBodyMeasurementViewModel from a bound collection and reports each
 * change of choice through SelectedWrapperChanged. Assigning Wrappers runs its change callback,
 * which picks the first item flagged IsSelected, or else the first item, and writes it to
 * SelectedWrapper. That write runs the second callback, which raises the event with the new value.
 * Both steps go through dependency-property callbacks, so they fire only when the stored value
 * actually changes. They do not fire when the same collection is mutated in place.
 */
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
    /// Carries the newly selected view model to SelectedWrapperChanged and SelectedViewModelChanged
    /// handlers; the value can be null when the source collection is empty.
    /// </summary>
    public class SelectedViewModelChangedEventArgs(FaceBodyMeasurementViewModel selectedViewModel)
    {
        public FaceBodyMeasurementViewModel SelectedViewModel { get; set; } = selectedViewModel;
    }

    /// <summary>
    /// Interaction logic for FaceBodyMeasurementImageSelectionControl.xaml
    /// </summary>
    public partial class FaceBodyMeasurementImageSelectionControl : UserControl, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raised after every effective change of SelectedWrapper, whether the value comes from a
        /// binding, from code or from WrappersPropertyChanged.
        /// </summary>
        public event EventHandler<SelectedViewModelChangedEventArgs> SelectedWrapperChanged;

        public FaceBodyMeasurementImageSelectionControl()
        {
            this.Loaded += FaceBodyMeasurementImageSelectionControl_Loaded;
            InitializeComponent();
        }

        private void FaceBodyMeasurementImageSelectionControl_Loaded(object sender, RoutedEventArgs e)
        {

        }

        #region Dependency Properties
        /// <summary>
        /// A change here re-picks the selection; the initial null default does not invoke the
        /// callback.
        /// </summary>
        public static readonly DependencyProperty WrappersProperty = DependencyProperty.Register(nameof(Wrappers),
                                                                                                  typeof(IEnumerable<FaceBodyMeasurementViewModel>),
                                                                                                  typeof(FaceBodyMeasurementImageSelectionControl),
                                                                                                  new FrameworkPropertyMetadata(null, WrappersPropertyChangedCallback));

        public static readonly DependencyProperty SelectedWrapperProperty = DependencyProperty.Register(nameof(SelectedWrapper),
                                                                                                typeof(FaceBodyMeasurementViewModel),
                                                                                                typeof(FaceBodyMeasurementImageSelectionControl),
                                                                                                new FrameworkPropertyMetadata(null, SelectedWrapperPropertyChangedCallback));


        public IEnumerable<FaceBodyMeasurementViewModel> Wrappers
        {
            get => (IEnumerable<FaceBodyMeasurementViewModel>)GetValue(WrappersProperty);
            set => SetValue(WrappersProperty, value);
        }

        public FaceBodyMeasurementViewModel SelectedWrapper
        {
            get => (FaceBodyMeasurementViewModel)GetValue(SelectedWrapperProperty);
            set => SetValue(SelectedWrapperProperty, value);
        }
        #endregion

        private static void WrappersPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is FaceBodyMeasurementImageSelectionControl imageSelectionControl)
            {
                imageSelectionControl.WrappersPropertyChanged();
            }
        }

        /// <summary>
        /// Example: items A, B (IsSelected), C select B, and items A, C with neither flagged select
        /// A. An empty collection selects null, and a null collection leaves SelectedWrapper
        /// untouched. Picking the item that is already selected causes no event, because WPF skips
        /// the callback for an unchanged value.
        /// </summary>
        protected void WrappersPropertyChanged()
        {
            if (Wrappers != null)
            {
                var selectedViewModel = Wrappers.Where(x => x.IsSelected).FirstOrDefault();
                if (selectedViewModel != null)
                {
                    this.SelectedWrapper = selectedViewModel;
                }
                else
                {
                    this.SelectedWrapper = Wrappers.FirstOrDefault();
                }
            }
        }

        private static void SelectedWrapperPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is FaceBodyMeasurementImageSelectionControl imageSelectionControl)
            {
                imageSelectionControl.SelectedWrapperPropertyChanged();
            }
        }

        protected void SelectedWrapperPropertyChanged()
        {
            OnSelectedWrapperChanged();
        }

        private void OnSelectedWrapperChanged()
        {
            // Reads SelectedWrapper again instead of taking the callback's new value; the two
            // match, because the callback runs after the value is stored.
            SelectedWrapperChanged?.Invoke(this, new SelectedViewModelChangedEventArgs(this.SelectedWrapper));
        }
    }
}
