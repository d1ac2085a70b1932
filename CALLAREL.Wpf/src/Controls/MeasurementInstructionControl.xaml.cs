/*
 * Hosts a skin-analysis take view model and switches between two panels according to the
 * ShowDeviceHandlingInfo application setting. The device handling instructions appear when the
 * setting is true, and the measurement commands appear when it is false. Each Loaded handler reads
 * the setting anew through SettingsHelper, so an element that loads again reflects the current
 * value.
 */
using CALLAREL.DataModel.Serializables.Settings;
using CALLAREL.Standard.Helpers;
using CALLAREL.Standard.ViewModels.Entities.Take;
using System.Windows;
using System.Windows.Controls;

namespace CALLAREL.Wpf.Controls
{
    /// <summary>
    /// Interaction logic for MeasurementInstructionControl.xaml
    /// </summary>
    public partial class MeasurementInstructionControl : UserControl
    {
        /// <summary>
        /// No change callback; nothing in this class reacts to a new value.
        /// </summary>
        public static readonly DependencyProperty SkinAnalysisWrapperProperty = DependencyProperty.Register(nameof(SkinAnalysisWrapper),
                                                                                                            typeof(SkinAnalysisETakeViewModelBase),
                                                                                                            typeof(MeasurementInstructionControl),
                                                                                                            new FrameworkPropertyMetadata(null));

        public SkinAnalysisETakeViewModelBase SkinAnalysisWrapper
        {
            get => (SkinAnalysisETakeViewModelBase)GetValue(SkinAnalysisWrapperProperty);
            set => SetValue(SkinAnalysisWrapperProperty, value);
        }

        public MeasurementInstructionControl()
        {
            InitializeComponent();
        }

        private void MeasurementInstruction_Loaded(object sender, RoutedEventArgs e)
        {
            // The sender is expected to be a DockPanel; any other sender is ignored.
            DockPanel dockPanel = sender as DockPanel;

            if (dockPanel != null)
            {
                var settings = SettingsHelper.LoadApplicationSetting<GeneralSettings>();

                // When no settings are loaded, the panel keeps the visibility it already had.
                if (settings != null)
                    dockPanel.Visibility = settings.ShowDeviceHandlingInfo ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        private void MeasurementCommands_Loaded(object sender, RoutedEventArgs e)
        {
            ContentControl contentControl = sender as ContentControl;

            if (contentControl != null)
            {
                var settings = SettingsHelper.LoadApplicationSetting<GeneralSettings>();

                // Inverse of the instruction panel, so with the same setting value the two are
                // never shown together.
                if (settings != null)
                    contentControl.Visibility = settings.ShowDeviceHandlingInfo ? Visibility.Collapsed : Visibility.Visible;
            }
        }
    }
}
