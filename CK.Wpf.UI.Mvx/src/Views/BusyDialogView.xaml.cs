/*
 * Busy indicator view that holds its own bindable state: a title, a text, and an optional progress
 * value with a flag that shows or hides the bar. The constructor and SetOptions copy a
 * BusyDialogOptions into these properties. SetProgress alone decides whether the bar shows. Each
 * property setter goes through the base class's SetProperty.
 */
using JALDATIX.Standard.Services;
using JALDATIX.Wpf.UI.Mvx.Controls;
using MvvmCross.Platforms.Wpf.Views;
using System;
using System.Windows;
using System.Windows.Controls;

namespace JALDATIX.Wpf.UI.Mvx.Views
{
    /// <summary>
    /// Interaction logic for BusyDialogView.xaml
    /// </summary>
    public partial class BusyDialogView : NotifierMvxWpfView
    {
        string _Title;
        string _Text;

        double _Progress;
        bool _ShowProgressBar;
        double _ProgressMax;

        public string Title
        {
            get { return _Title; }
            set
            {
                SetProperty( ref _Title, value );
            }
        }

        public string Text
        {
            get { return _Text; }
            set
            {
                SetProperty( ref _Text, value );
            }
        }

        public double Progress
        {
            get
            {
                return _Progress;
            }
            private set
            {
                SetProperty( ref _Progress, value );
            }
        }

        public bool ShowProgressBar
        {
            get
            {
                return _ShowProgressBar;
            }
            private set
            {
                SetProperty( ref _ShowProgressBar, value );
            }
        }

        public double ProgressMax
        {
            get
            {
                return _ProgressMax;
            }
            private set
            {
                SetProperty( ref _ProgressMax, value );
            }
        }

        public BusyDialogView( BusyDialogOptions options = null ) : base()
        {
            // Bindings format numbers and dates with the element's Language, so it comes from the
            // current thread culture rather than the WPF default.
            this.Language = System.Windows.Markup.XmlLanguage.GetLanguage( System.Threading.Thread.CurrentThread.CurrentCulture.IetfLanguageTag );
            // ProgressMax is set only here, to 1, so a progress of 0.25 stands for a quarter of
            // it.
            ProgressMax = 1;

            // Options are applied before InitializeComponent, so the properties already hold their
            // values when the markup loads.
            SetOptions( options );
            InitializeComponent();
        }

        public void SetOptions( BusyDialogOptions options = null )
        {
            // Null options leave every property as it was.
            if (options != null)
            {
                Title = options.Title;
                Text = options.Text;

                SetProgress( options.Progress );
            }
        }

        public void SetProgress( double? progress )
        {
            // A value such as 0.4 is stored and shows the bar, while null resets progress to 0 and
            // hides it.
            if (progress != null)
            {
                this.Progress = progress.Value;
                ShowProgressBar = true;
            }
            else
            {
                Progress = 0;
                ShowProgressBar = false;
            }
        }
    }
}
