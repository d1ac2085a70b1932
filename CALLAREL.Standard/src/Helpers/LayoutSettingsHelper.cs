using System.Drawing;
using JALDATIX.Standard.Helpers;
using JALDATIX.Standard.Services;
using MvvmCross;
using Newtonsoft.Json;
using CALLAREL.DataModel.Serializables.Settings;
using CALLAREL.Localization;
using CALLAREL.Standard.Definitions.Constants;

namespace CALLAREL.Standard.Helpers
{
    /// <summary>
    /// Takes the files of the layout (logo, eyecatcher video and images) into the program's
    /// folders and reads layout archives.
    /// </summary>
    public static class LayoutSettingsHelper
    {
        /// <summary>
        /// Reads a layout archive as the layout export writes it: the settings file with bare file
        /// names beside the files. The files are copied into the program's folders; null when the
        /// archive can't be read.
        /// </summary>
        public static LayoutSettings? TryImportFromArchive(string archivePath)
        {
            try
            {
                string folder = FileStructureHelper.CombineIfNotCreate(FileStructureHelper.TempFolder, FileHelper.GetUniquePathsafeShortName());
                if (!Mvx.IoCProvider.Resolve<IArchiveService>().ExtractArchive(archivePath, folder))
                {
                    return null;
                }

                var settings = JsonConvert.DeserializeObject<LayoutSettings>(File.ReadAllText(Path.Combine(folder, FileSystemConstants.LAYOUT_SETTINGS_FILENAME)));
                if (settings is null)
                {
                    return null;
                }

                settings.LogoPath = settings.LogoPath != null && TrySetNewLogo(Path.Combine(folder, settings.LogoPath), out string? logoPath) ? logoPath : null;
                settings.EyecatcherVideoPath = settings.EyecatcherVideoPath != null && TrySetNewEyecatcherVideo(Path.Combine(folder, settings.EyecatcherVideoPath), out string? videoPath) ? videoPath : null;
                settings.EyecatcherImagePaths = settings.EyecatcherImagePaths?
                    .Select(name => FileHelper.TryCopyFile(Path.Combine(folder, name), FileStructureHelper.EyecatcherImagesFolder, out string imagePath, null, true) ? imagePath : null)
                    .Where(path => path != null).ToList();
                return settings;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Copies the video into the eyecatcher video folder; false when it can't be copied.
        /// </summary>
        public static bool TrySetNewEyecatcherVideo(string videoPath, out string? newEyecatcherVideoPath)
        {
            return FileHelper.TryCopyFile(videoPath, FileStructureHelper.EyecatcherVideoFolder, out newEyecatcherVideoPath, null, true);
        }

        /// <summary>
        /// Copies the image into the logo folder; false when it is no readable image.
        /// </summary>
        public static bool TrySetNewLogo(string imagePath, out string? newLogoPath)
        {
            newLogoPath = null;
            return IsImage(imagePath) && FileHelper.TryCopyFile(imagePath, FileStructureHelper.LogoFolder, out newLogoPath, null, true);
        }

        /// <summary>
        /// Checks that every file is a readable image; each one that is not gives a warning.
        /// </summary>
        public static bool TrySetNewEyecatcherImages(List<string> imagePaths, out List<string> warningMessages)
        {
            warningMessages = imagePaths.Where(path => !IsImage(path)).Select(path => $"{path}: {StatusMessages.Text_ErrorInvalidFile}").ToList();
            return !warningMessages.Any();
        }

        private static bool IsImage(string path)
        {
            try
            {
                using (Image.FromFile(path))
                {
                    return true;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
