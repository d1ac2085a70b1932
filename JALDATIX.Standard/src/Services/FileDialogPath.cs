namespace JALDATIX.Standard.Services
{
  /// <summary>
  /// A file chosen in a file dialog: its folder, its name and both together.
  /// </summary>
  public class FileDialogPath
  {
    public FileDialogPath(string fullPath)
    {
      FullPath = fullPath;
      Path = System.IO.Path.GetDirectoryName(fullPath);
      FileName = System.IO.Path.GetFileName(fullPath);
    }

    /// <summary>
    /// The folder of the file.
    /// </summary>
    public string Path { get; }

    public string FileName { get; }

    public string FullPath { get; }
  }
}
