using System.Collections.Generic;

namespace JALDATIX.Standard.Services
{
  /// <summary>
  /// Lets the user pick files to open or a file to save; a cancelled dialog gives null.
  /// </summary>
  public interface IFileDialogService
  {
    FileDialogPath OpenFileDialog(string title, string initialDirectory = null, List<FileDialogFilter> filters = null);

    List<FileDialogPath> OpenMultiFileDialog(string title, string initialDirectory = null, List<FileDialogFilter> filters = null);

    FileDialogPath SaveFileDialog(string title, string initialDirectory = null, string fileName = null, List<FileDialogFilter> filters = null);
  }
}
