using JALDATIX.Wpf.UI.Mvx.Controls;
using CALLAREL.DataModel.Serializables.Settings;
using CALLAREL.Standard.Helpers;

namespace CALLAREL.Wpf.Views
{
    /// <summary>
    /// Represents the visioface analysis view
    /// </summary>
    public partial class VisioFaceAnalysisView : NotifierMvxWpfView
    {
        #region Fields and properties

        private string _VisiofaceName;

        /// <summary>
        /// Gets or sets the name of the visiofce.
        /// </summary>
        /// <value>
        /// The name of the visiofce.
        /// </value>
        public string VisiofaceName
        {
            get => _VisiofaceName;
            set => SetProperty(ref _VisiofaceName, value);
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="VisioFaceAnalysisView"/> class.
        /// </summary>
        public VisioFaceAnalysisView()
        {
            // load the device settings and get the visioface name
            DeviceSettings deviceSettings = SettingsHelper.LoadApplicationSetting<DeviceSettings>();
            // Set before InitializeComponent so the markup reads the name at first load. Settings
            // are read once per instance, so later setting changes need a new view.
            VisiofaceName = deviceSettings.VisiofaceName;

            InitializeComponent();
        }

        #endregion
    }
}
