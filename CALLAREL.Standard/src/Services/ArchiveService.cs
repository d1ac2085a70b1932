/*
 * Both methods wrap System.IO.Compression.ZipFile and turn any exception into false, so callers
 * learn only whether the operation worked, not why it failed.
 */
using System.IO.Compression;
using JALDATIX.Standard.Services;

namespace CALLAREL.Standard.Services
{
    /// <summary>
    /// Packs folders into zip archives and unpacks them.
    /// </summary>
    public class ArchiveService : IArchiveService
    {
        public bool SaveFilesInArchive(string folder, string archivePath)
        {
            try
            {
                // An existing file at the path is replaced.
                File.Delete(archivePath);
                // File.Delete does not throw for a missing file, so a first export works.
                // CreateFromDirectory would throw if the target already existed.
                ZipFile.CreateFromDirectory(folder, archivePath);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public bool ExtractArchive(string archivePath, string folder)
        {
            try
            {
                // ExtractToDirectory throws when an entry's file already exists in the folder.
                // LayoutSettingsHelper avoids this by extracting into a fresh, uniquely named temp
                // folder.
                ZipFile.ExtractToDirectory(archivePath, folder);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
