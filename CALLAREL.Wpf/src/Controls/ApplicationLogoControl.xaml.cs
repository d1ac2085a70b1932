/*
 * Defines a WPF user control that exposes an application title, a logo image path and two brushes
 * as dependency properties, so they can be bound or styled from markup. Title and path changes go
 * through static callbacks that hand off to per-instance hooks, while the brush properties have no
 * callback and are only stored.
 */
using System.Windows;
using System.Windows.Controls;

namespace CALLAREL.Wpf.Controls
{
    public partial class ApplicationLogoControl : UserControl
    {
        /// <summary>
        /// Registered with a null default and a static change callback; WPF calls that one callback
        /// for every instance, so the callback must recover the control from its DependencyObject
        /// argument.
        /// </summary>
        public static readonly DependencyProperty ApplicationTitleProperty =
            DependencyProperty.Register("ApplicationTitle",
            typeof(string),
            typeof(ApplicationLogoControl),
            new FrameworkPropertyMetadata((string)null, new PropertyChangedCallback(ApplicationTitlePropertyChangedCallback)));

        public static readonly DependencyProperty LogoImagePathProperty =
            DependencyProperty.Register("LogoImagePath",
            typeof(string),
            typeof(ApplicationLogoControl),
            new FrameworkPropertyMetadata((string)null, new PropertyChangedCallback(LogoImagePathPropertyChangedCallback)));

        /// <summary>
        /// No change callback is registered, so setting this or AccentBrush runs no code in this
        /// class; the value is kept by the dependency property system and defaults to null.
        /// </summary>
        public static readonly DependencyProperty MainBrushProperty =
            DependencyProperty.Register("MainBrush",
            typeof(System.Windows.Media.Brush),
            typeof(ApplicationLogoControl),
            new FrameworkPropertyMetadata((PropertyChangedCallback)null));

        public static readonly DependencyProperty AccentBrushProperty =
            DependencyProperty.Register("AccentBrush",
            typeof(System.Windows.Media.Brush),
            typeof(ApplicationLogoControl),
            new FrameworkPropertyMetadata((PropertyChangedCallback)null));

        /// <summary>
        /// The wrapper only forwards to GetValue and SetValue; bindings, styles and XAML set the
        /// dependency property directly and bypass this setter, so logic added here would not run
        /// for them.
        /// </summary>
        public string ApplicationTitle
        {
            get { return (string)GetValue(ApplicationTitleProperty); }

            set { SetValue(ApplicationTitleProperty, value); }
        }

        public string LogoImagePath
        {
            get { return (string)GetValue(LogoImagePathProperty); }

            set { SetValue(LogoImagePathProperty, value); }
        }

        public System.Windows.Media.Brush MainBrush
        {
            get { return (System.Windows.Media.Brush)GetValue(MainBrushProperty); }

            set { SetValue(MainBrushProperty, value); }
        }

        public System.Windows.Media.Brush AccentBrush
        {
            get { return (System.Windows.Media.Brush)GetValue(AccentBrushProperty); }

            set { SetValue(AccentBrushProperty, value); }
        }

        /// <summary>
        /// Loaded is raised only once the control joins a loaded element tree, so subscribing
        /// before InitializeComponent still catches it.
        /// </summary>
        public ApplicationLogoControl()
        {
            this.Loaded += new RoutedEventHandler(ApplicationLogoControl_Loaded);

            InitializeComponent();
        }

        private void ApplicationLogoControl_Loaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// The pattern match guards the cast, so only an ApplicationLogoControl reaches the
        /// instance hook and any other object is ignored.
        /// </summary>
        private static void ApplicationTitlePropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is ApplicationLogoControl control)
            {
                control.OnApplicationTitlePropertyChanged();
            }
        }

        private void OnApplicationTitlePropertyChanged()
        {
        }


        private static void LogoImagePathPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is ApplicationLogoControl control)
            {
                control.OnLogoImagePathPropertyChanged();
            }
        }

        private void OnLogoImagePathPropertyChanged()
        {
        }
    }
}
