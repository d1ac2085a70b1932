using System;
using System.Collections.Generic;

using JALDATIX.Standard.Helpers;

using CALLAREL.DataModel.Serializables.Settings.Base;

namespace CALLAREL.DataModel.Serializables.Settings
{
    /// <summary>
    /// Branding and eyecatcher settings shown in the GUI.
    /// </summary>
    [Serializable]
    public class LayoutSettings : ApplicationSettingsBase, IEquatable<LayoutSettings>
    {
        #region Properties

        /// <summary>
        /// Gets or sets the accent color code.
        /// </summary>
        public string AccentColorCode { get; set; }

        /// <summary>
        /// Gets or sets the logo path.
        /// </summary>
        public string LogoPath { get; set; }

        /// <summary>
        /// Gets or sets the title of the application that will be shown within the GUI.
        /// </summary>
        public string ApplicationTitle { get; set; }

        /// <summary>
        /// Gets or sets the institute info that will be shown within the GUI of the application.
        /// </summary>
        public string InstituteInfo { get; set; }

        /// <summary>
        /// Gets or sets the eyecatcher video path.
        /// </summary>
        public string EyecatcherVideoPath { get; set; }

        /// <summary>
        /// Gets or sets the eyecatcher images paths.
        /// </summary>
        public List<string> EyecatcherImagePaths { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the eyecatcher video shall be displayed or not.
        /// </summary>
        public bool UseEyecatcherVideo { get; set; }

        #endregion Properties

        #region Constructors

        /// <summary>
        /// All values start null or false, EyecatcherImagePaths included.
        /// </summary>
        public LayoutSettings()
        {

        }

        /// <summary>
        /// The image path list is stored as given, not copied.
        /// </summary>
        public LayoutSettings(string accentColorCode, string logoPath, string applicationTitle, string instituteInfo, string eyecatcherVideoPath,
            List<string> eyecatcherImagePaths, bool useEyecatcherVideo)
        {
            this.AccentColorCode = accentColorCode;
            this.LogoPath = logoPath;
            this.ApplicationTitle = applicationTitle;
            this.InstituteInfo = instituteInfo;
            this.EyecatcherVideoPath = eyecatcherVideoPath;
            this.EyecatcherImagePaths = eyecatcherImagePaths;
            this.UseEyecatcherVideo = useEyecatcherVideo;
        }

        #endregion Constructors
        #region Methods

        /// <inheritdoc />
        public override bool Equals(ApplicationSettingsBase other)
        {
            // False for null or for another settings type.
            var otherSettings = other as LayoutSettings;
            return otherSettings != null && this.Equals(otherSettings);
        }

        /// <inheritdoc />
        public bool Equals(LayoutSettings other)
        {
            // Paths are compared as strings, not by file content; the image list goes through
            // CheckIfEqualContent.
            return this.AccentColorCode == other.AccentColorCode && this.LogoPath == other.LogoPath &&
                   this.ApplicationTitle == other.ApplicationTitle && this.InstituteInfo == other.InstituteInfo &&
                   this.EyecatcherVideoPath == other.EyecatcherVideoPath &&
                   this.EyecatcherImagePaths.CheckIfEqualContent(other.EyecatcherImagePaths) &&
                   this.UseEyecatcherVideo == other.UseEyecatcherVideo;
        }
        #endregion Methods
    }
}
