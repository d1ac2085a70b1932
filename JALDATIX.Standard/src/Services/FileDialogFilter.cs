using System.Collections.Generic;

namespace JALDATIX.Standard.Services
{
  /// <summary>
  /// A named group of file extensions offered in a file dialog, such as "Images" with "*.png".
  /// </summary>
  public class FileDialogFilter
  {
    public FileDialogFilter(string description, List<string> extensions)
    {
      Description = description;
      Extensions = extensions;
    }

    public FileDialogFilter(string description, string extension) : this(description, new List<string> { extension })
    {
    }

    public string Description { get; }

    public List<string> Extensions { get; }
  }
}
