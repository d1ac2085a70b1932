namespace JALDATIX.Standard.Services
{
  /// <summary>
  /// Packs files into archive files and unpacks them.
  /// </summary>
  public interface IArchiveService
  {
    /// <summary>
    /// Packs every file of <paramref name="folder"/> into the archive at
    /// <paramref name="archivePath"/>; returns whether it was written.
    /// </summary>
    bool SaveFilesInArchive(string folder, string archivePath);

    /// <summary>
    /// Unpacks the archive at <paramref name="archivePath"/> into <paramref name="folder"/>;
    /// returns whether it could be read.
    /// </summary>
    bool ExtractArchive(string archivePath, string folder);
  }
}
