/*
 * Customer card user control whose dependency properties switch parts of the card on or off.
 * ShowProfileImage is nullable and starts as null, meaning nothing has set it. When the control
 * loads and the value is still null, it is filled from the application's general settings. The
 * other three flags keep their registered defaults unless XAML or a binding sets them.
 */
using CALLAREL.DataModel.Serializables.Settings;
using CALLAREL.Standard.Helpers;
using System.Windows;
using System.Windows.Controls;

namespace CALLAREL.Wpf.Controls
{
    /// <summary>
    /// Interaktionslogik für CustomerCardControl.xaml
    /// </summary>
    public partial class CustomerCardControl : UserControl
    {

        /// <summary>
        /// Null means no one has set the value, so the Loaded handler falls back to the settings
        /// value.
        /// </summary>
        public bool? ShowProfileImage
        {
            get => (bool?)GetValue(ShowProfileImageProperty);
            set
            {
                SetValue(ShowProfileImageProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets whether the Banner has the background pattern
        /// </summary>
        public bool ShowBackgroundPattern
        {
            get => (bool)GetValue(ShowBackgroundPatternProperty);
            set { SetValue(ShowBackgroundPatternProperty, value); }
        }

        /// <summary>
        /// Gets or sets whether the age group is shown
        /// </summary>
        public bool ShowAgeGroup
        {
            get => (bool)GetValue(ShowAgeGroupProperty);
            set { SetValue(ShowAgeGroupProperty, value); }
        }

        /// <summary>
        /// Gets or sets whether the additional data is shown
        /// </summary>
        public bool ShowAdditionalData
        {
            get => (bool)GetValue(ShowAdditionalDataProperty);
            set { SetValue(ShowAdditionalDataProperty, value); }
        }

        /// <summary>
        /// The null default is what makes the settings lookup in CustomerCardControl_Loaded run.
        /// </summary>
        public static readonly DependencyProperty ShowProfileImageProperty =
            DependencyProperty.Register("ShowProfileImage", typeof(bool?), typeof(CustomerCardControl), new FrameworkPropertyMetadata(null));

        /// <summary>
        /// Registered defaults: pattern shown, age group shown, additional data hidden.
        /// </summary>
        public static readonly DependencyProperty ShowBackgroundPatternProperty =
            DependencyProperty.Register("ShowBackgroundPattern", typeof(bool), typeof(CustomerCardControl), new FrameworkPropertyMetadata(true));

        public static readonly DependencyProperty ShowAgeGroupProperty =
                  DependencyProperty.Register("ShowAgeGroup", typeof(bool), typeof(CustomerCardControl), new FrameworkPropertyMetadata(true));

        public static readonly DependencyProperty ShowAdditionalDataProperty =
                  DependencyProperty.Register("ShowAdditionalData", typeof(bool), typeof(CustomerCardControl), new FrameworkPropertyMetadata(false));

        public CustomerCardControl()
        {
            // The settings lookup waits for Loaded, so values set in XAML or by bindings during
            // initialization are applied first and take precedence.
            this.Loaded += CustomerCardControl_Loaded;
            this.InitializeComponent();
        }

        private void CustomerCardControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Only an unset value is replaced; an explicit true or false is kept.
            if(ShowProfileImage == null)
            {
                var settings = SettingsHelper.LoadApplicationSetting<GeneralSettings>();
                // If no settings could be loaded, ShowProfileImage stays null.
                if (settings != null)
                    ShowProfileImage = settings.UseCustomerPictures;
            }
            
        }
    }
}
