/*
 * Keeps the view model's current measurement in step with two selection controls, one for wrappers
 * and one for images. Their change handlers share two fields. A selection made in one control is
 * recorded and applied as current. The next change reported by the other control reapplies that
 * recorded selection instead of its own and then clears the record. Nothing happens unless the
 * bound view model is a FaceBodyMeasurementsViewModel.
 */
using System.Windows;
using MvvmCross.Platforms.Wpf.Presenters.Attributes;
using MvvmCross.Platforms.Wpf.Views;
using CALLAREL.DataModel;
using CALLAREL.Standard.ViewModels;
using CALLAREL.Standard.ViewModels.Entities.Take;
using CALLAREL.Wpf.Controls;

namespace CALLAREL.Wpf.Views
{
    /// <summary>
    /// Interaction logic for FaceBodyMeasurementsView.xaml
    /// </summary>
    [MvxContentPresentation(typeof(ShellViewModel), Modal = false, PresentationTag = "analysis")]
    public partial class FaceBodyMeasurementsView : MvxWpfView
    {
        /// <summary>
        /// Set by the wrapper control's handler, then consumed and cleared by the image control's
        /// next change.
        /// </summary>
        FaceBodyMeasurementViewModel? _previousWrapperSelectionControlViewModel;
        /// <summary>
        /// Set by the image control's handler, then consumed and cleared by the wrapper control's
        /// next change.
        /// </summary>
        FaceBodyMeasurementViewModel? _previousImageSelectionControlViewModel;

        public FaceBodyMeasurementsView()
        {
            InitializeComponent();
        }

        private void FaceBodyMeasurementWrapperSelectionControl_SelectedWrapperChanged(object sender, SelectedViewModelChangedEventArgs e)
        {
            if (ViewModel is FaceBodyMeasurementsViewModel viewModel)
            {
                if (_previousImageSelectionControlViewModel is not null)
                {
                    viewModel.CurrentWrapper = _previousImageSelectionControlViewModel;
                    _previousImageSelectionControlViewModel = null;
                }
                else
                {
                    // A null selection changes nothing and records nothing.
                    if (e.SelectedViewModel is not null)
                    {
                        _previousWrapperSelectionControlViewModel = e.SelectedViewModel;
                        viewModel.CurrentWrapper = e.SelectedViewModel;
                    }
                }
            }
        }

        private void FaceBodyMeasurementImageSelectionControl_SelectedWrapperChanged(object sender, SelectedViewModelChangedEventArgs e)
        {
            if (ViewModel is FaceBodyMeasurementsViewModel viewModel)
            {
                // Example: the wrapper control picks A, so A is recorded and made current. The
                // image control then reports B, but A is reapplied and the record cleared. A later
                // image change to C makes C current.
                if (_previousWrapperSelectionControlViewModel is not null)
                {
                    viewModel.CurrentWrapper = _previousWrapperSelectionControlViewModel;
                    _previousWrapperSelectionControlViewModel = null;
                }
                else
                {
                    if (e.SelectedViewModel is not null)
                    {
                        _previousImageSelectionControlViewModel = e.SelectedViewModel;
                        viewModel.CurrentWrapper = e.SelectedViewModel;
                    }
                }
            }
        }
    }
}
