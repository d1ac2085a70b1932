/*
 * Exposes the busy dialog's title, text and progress state as properties that raise
 * PropertyChanged. The constructor sets the fields before InitializeComponent, so they already
 * hold their values when the XAML loads. After that, the Set methods change them through
 * SetProperty, which raises the event on every call. CanCancel is fixed at construction, because
 * both cancel fields are readonly.
 */
using JALDATIX.Wpf.UI.Controls;
using System.Threading;
using System.Windows;
using System.Windows.Input;

namespace JALDATIX.Wpf.UI.Handy.Controls
{
    /// <summary>
    /// A title, a text and, when a percentage is given, a progress bar (0 to 100). It can be
    /// cancelled when a cancel command or a cancellation source is given: the button runs the
    /// command and cancels the source.
    /// </summary>
    public partial class BusyDialogControl : NotifierUserControl
    {
        private readonly ICommand _cancelCommand;
        private readonly CancellationTokenSource _cancellationTokenSource;
        private string _title;
        private string _subtext;
        private double _progressPercentage;
        private bool _showProgress;

        public BusyDialogControl(string title = null, string subtext = null, double? progressPercentage = null, ICommand cancelCommand = null, CancellationTokenSource cancellationTokenSource = null)
        {
            _title = title;
            _subtext = subtext;
            // A null percentage hides the bar and stores 0. For example, null gives ShowProgress
            // false and 0, while 40 gives true and 40.
            _showProgress = progressPercentage.HasValue;
            _progressPercentage = progressPercentage ?? 0;
            _cancelCommand = cancelCommand;
            _cancellationTokenSource = cancellationTokenSource;
            InitializeComponent();
        }

        public string Title { get => _title; private set => SetProperty(ref _title, value); }

        public string Subtext { get => _subtext; private set => SetProperty(ref _subtext, value); }

        public double ProgressPercentage { get => _progressPercentage; private set => SetProperty(ref _progressPercentage, value); }

        public bool ShowProgress { get => _showProgress; private set => SetProperty(ref _showProgress, value); }

        /// <summary>
        /// Computed from readonly fields, so it never changes after construction and never raises
        /// PropertyChanged.
        /// </summary>
        public bool CanCancel => _cancelCommand != null || _cancellationTokenSource != null;

        public void SetTitle(string title) => Title = title;

        public void SetSubtext(string subtext) => Subtext = subtext;

        public void SetProgressPercentage(double progressPercentage)
        {
            ProgressPercentage = progressPercentage;
            // Once a percentage has been set, the bar stays shown; nothing in this class hides it
            // again.
            ShowProgress = true;
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            // The command runs first with a null parameter, then the source is cancelled; a null
            // one of either is skipped.
            _cancelCommand?.Execute(null);
            _cancellationTokenSource?.Cancel();
        }
    }
}
