/*
 * Every folder property joins RootFolder with constant folder names through CombineIfNotCreate, so
 * each read builds the path again and makes sure the folder exists. Callers can write into a
 * returned folder at once. File path properties build on those folder properties, so reading one
 * creates the folder but never the file. Because nothing is cached, setting RootFolder before any
 * read moves every later path with it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using CALLAREL.Standard.Definitions.Constants;
using static CALLAREL.Standard.Definitions.Constants.FileSystemConstants;

namespace CALLAREL.Standard.Helpers
{
    /// <summary>
    /// Paths of the program's folders and files, all under <see cref="RootFolder"/>. Reading a
    /// folder creates it when it is missing.
    /// </summary>
    public static class FileStructureHelper
    {
        /// <summary>
        /// The program's data folder: its short name in the user's application-data folder.
        /// </summary>
        public static string RootFolder { get; set; } = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), ApplicationConstants.APPLICATION_NAME_SHORT);

        /// <summary>
        /// Each of these reads touches the file system. Reading one in a loop repeats the folder
        /// check on every pass.
        /// </summary>
        public static string TempFolder => CombineIfNotCreate(RootFolder, TEMP_FOLDERNAME);
        public static string LogFolder => CombineIfNotCreate(RootFolder, LOG_FOLDERNAME);
        public static string LicenseFolder => CombineIfNotCreate(RootFolder, LICENSE_FOLDERNAME);
        public static string VariantSettingsFolder => CombineIfNotCreate(RootFolder, SETTINGS_FOLDERNAME);
        public static string ImagesFolder => CombineIfNotCreate(RootFolder, IMAGES_FOLDERNAME);
        public static string DataBaseFolder => CombineIfNotCreate(RootFolder, DATABASE_FOLDERNAME);
        public static string BackupFolder => CombineIfNotCreate(RootFolder, BACKUP_FOLDERNAME);
        /// <summary>
        /// The media and eyecatcher parent folders are created on the way, because CreateDirectory
        /// builds every missing level.
        /// </summary>
        public static string EyecatcherVideoFolder => CombineIfNotCreate(RootFolder, MEDIA_FOLDERNAME, EYECATCHER_FOLDERNAME, EYECATCHER_VIDEO_FOLDERNAME);
        public static string LogoFolder => CombineIfNotCreate(RootFolder, MEDIA_FOLDERNAME, LOGO_FOLDERNAME);
        public static string EyecatcherImagesFolder => CombineIfNotCreate(RootFolder, MEDIA_FOLDERNAME, EYECATCHER_FOLDERNAME, EYECATCHER_IMAGES_FOLDERNAME);

        /// <summary>
        /// Only the containing folder is created here; whether the file exists is left to the
        /// caller.
        /// </summary>
        public static string MainDatabaseFilePathName => Path.Combine(DataBaseFolder, MAIN_DATABASE_FILENAME);
        public static string MainDatabaseBackupFileName => Path.Combine(BackupFolder, MAIN_DATABASE_BACKUP_FILENAME);
        public static string ProductDatabaseFilePathName => Path.Combine(DataBaseFolder, PRODUCT_DATABASE_FILENAME);
        public static string ProductDatabaseBackupFileName => Path.Combine(BackupFolder, PRODUCT_DATABASE_BACKUP_FILENAME);
        public static string ErrorLogFilePathName => Path.Combine(LogFolder, ERROR_LOGGER_FILENAME);
        /// <summary>
        /// The camera folder has no property of its own and is created inline when this path is
        /// read.
        /// </summary>
        public static string VisioscopeConfigFileNamePath => Path.Combine(CombineIfNotCreate(RootFolder, CAMERA_FOLDERNAME), VISIOSCOPECONFIG_FILENAME);
        public static string EyecatcherVideoFileNamePath => Path.Combine(EyecatcherVideoFolder, EYECATCHER_VIDEO_FILENAME);
        /// <summary>
        /// A new list with the same three paths is built on each read, so changing the returned
        /// list affects no other caller.
        /// </summary>
        public static List<string> EyecatcherImagesFileNamePaths => new List<string>
        {
            Path.Combine(EyecatcherImagesFolder, EYECATCHER_IMAGE1_FILENAME),
            Path.Combine(EyecatcherImagesFolder, EYECATCHER_IMAGE2_FILENAME),
            Path.Combine(EyecatcherImagesFolder, EYECATCHER_IMAGE3_FILENAME)
        };

        /// <summary>
        /// Names of a customer's image subfolders, one per analysis.
        /// </summary>
        public const string FacialSkinTourFolderName = FACIALTOUR_FOLDERNAME;
        /// <summary>
        /// These only give the constants other names. Unlike the properties above, reading them
        /// creates nothing.
        /// </summary>
        public const string FreeAnalysisFolderName = FACEBODYMEASUREMENTS_FOLDERNAME;
        public const string VisiofaceFolderName = VISIOFACEANALYSIS_FOLDERNAME;
        public const string MagnifyFolderName = VISIOFACEMAGNIFY_FOLDERNAME;
        public const string PorphyrinAnalysisFolderName = PORPHYRINANALYSIS_FOLDERNAME;

        /// <summary>
        /// Joins the parts to a folder path and creates the folder when it does not exist.
        /// </summary>
        public static string CombineIfNotCreate(params string[] parts)
        {
            string folder = Path.Combine(parts);
            // Directory.CreateDirectory does nothing when the folder already exists and creates
            // missing parents too. It throws when the path is invalid or cannot be written, and
            // that exception reaches the property's caller.
            Directory.CreateDirectory(folder);
            return folder;
        }
    }
}
