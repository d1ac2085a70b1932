/*
 * Fixed folder and file names: image folders split into raw and result, one folder per kind of
 * analysis, video, media, eyecatcher and logo assets, FFmpeg, camera configuration files, the
 * manual, the error log, and the folders and database files of the data folder. All members are
 * compile-time string constants, so their values are copied into every assembly that uses them.
 * Changing one therefore takes effect only once those assemblies are rebuilt. Files already stored
 * under the old name are no longer found under the new one.
 */
namespace CALLAREL.Standard.Definitions.Constants
{
    public static class FileSystemConstants
    {
        /// <summary>
        /// Same text as EYECATCHER_IMAGES_FOLDERNAME; the two are separate constants, so changing
        /// one leaves the other unchanged.
        /// </summary>
        public const string IMAGES_FOLDERNAME = "Images";
        public const string PROFILE_FOLDERNAME = "Profile";
        public const string PRODUCTS_FOLDERNAME = "_Products";

        public const string RAW_FOLDERNAME = "Raw";
        public const string RESULT_FOLDERNAME = "Result";

        /// <summary>
        /// One folder name for each kind of analysis; all five names differ from each other.
        /// </summary>
        public const string FACIALTOUR_FOLDERNAME = "FacialTour";
        public const string FACEBODYMEASUREMENTS_FOLDERNAME = "FaceBodyMeasurements";
        public const string VISIOFACEANALYSIS_FOLDERNAME = "VisioFaceAnalysis";
        public const string VISIOFACEMAGNIFY_FOLDERNAME = "VisioFaceMagnify";
        public const string PORPHYRINANALYSIS_FOLDERNAME = "PorphyrinAnalysis";

        public const string VIDEOS_FOLDERNAME = "Videos";
        public const string MEDIA_FOLDERNAME = "Media";

        public const string EYECATCHER_FOLDERNAME = "Eyecatcher";
        public const string EYECATCHER_VIDEO_FOLDERNAME = "Video";
        public const string EYECATCHER_IMAGES_FOLDERNAME = "Images";
        public const string LOGO_FOLDERNAME = "Logo";

        /// <summary>
        /// Eyecatcher file names include their extensions; the three image names differ only in the
        /// number before .png.
        /// </summary>
        public const string EYECATCHER_VIDEO_FILENAME = "eyecatcher.mp4";
        public const string EYECATCHER_IMAGE1_FILENAME = "eyecatcher_1.png";
        public const string EYECATCHER_IMAGE2_FILENAME = "eyecatcher_2.png";
        public const string EYECATCHER_IMAGE3_FILENAME = "eyecatcher_3.png";

        public const string FFMPEG_FOLDERNAME = "FFmpeg";
        /// <summary>
        /// Includes the .exe extension, so this name matches only the Windows form of the
        /// executable.
        /// </summary>
        public const string FFMPEG_ENGINEEXECUTABLE_FILENAME = "ffmpeg.exe";

        public const string CAMERA_FOLDERNAME = "Camera";

        /// <summary>
        /// One configuration file for each of the two camera types listed in ImgCamType.
        /// </summary>
        public const string VISIOSCOPECONFIG_FILENAME = "visioscope.ini";
        public const string VISIOPORCONFIG_FILENAME = "visiopor.ini";

        public const string SOFTWAREMANUAL_FILENAME = "CALLAREL_Software.xps";
        public const string ERROR_LOGGER_FILENAME = "errorlog.txt";

        /// <summary>
        /// Folders of the program's data folder.
        /// </summary>
        public const string TEMP_FOLDERNAME = "Temp";
        public const string LOG_FOLDERNAME = "Log";
        public const string LICENSE_FOLDERNAME = "License";
        public const string SETTINGS_FOLDERNAME = "Settings";
        public const string DATABASE_FOLDERNAME = "Database";
        public const string BACKUP_FOLDERNAME = "Backup";

        /// <summary>
        /// Each backup name is its database name with _Backup before the .fdb extension, e.g.
        /// CALLAREL.fdb and CALLAREL_Backup.fdb; renaming one of a pair breaks this pattern.
        /// </summary>
        public const string MAIN_DATABASE_FILENAME = "CALLAREL.fdb";
        public const string MAIN_DATABASE_BACKUP_FILENAME = "CALLAREL_Backup.fdb";
        public const string PRODUCT_DATABASE_FILENAME = "CALLARELProducts.fdb";
        public const string PRODUCT_DATABASE_BACKUP_FILENAME = "CALLARELProducts_Backup.fdb";

        /// <summary>
        /// The layout settings inside a layout archive.
        /// </summary>
        public const string LAYOUT_SETTINGS_FILENAME = "LayoutSettings.json";
    }
}
