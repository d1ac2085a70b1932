using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using static System.Environment;

namespace JALDATIX.Standard.Helpers
{
  public static class FileHelper
  {
    /// <summary>
    /// Get a filename based on the Guid.NewGuid()
    /// </summary>
    /// <remarks>The guid part is formatted from the Guid to be a "N" format.
    /// See https://docs.microsoft.com/en-us/dotnet/api/system.guid.tostring?view=netframework-4.7.2
    /// for the format definitions</remarks>
    /// <param name="fileExtension">The file extension, (without the period) to append to the filename</param>
    /// <param name="prefix">Optional prefix</param>
    /// <param name="suffix">Optional Suffix</param>
    /// <returns></returns>
    public static string GetUniqueName(string fileExtension = null, string prefix = null, string suffix = null)
    {
      StringBuilder result = new StringBuilder();
      if(!string.IsNullOrWhiteSpace(prefix))
      {
        result.Append(prefix + "_");
      }

      // The "N" format is 32 hex digits with no hyphens or braces, so this part needs no character
      // filtering.
      var guid = Guid.NewGuid().ToString("N");

      // The timestamp is local time to the second and only makes names sort by creation time.
      // Uniqueness comes from the guid. Example: 20160315111205_<32 hex digits>.
      result.Append(DateTime.Now.ToString("yyyyMMddHHmmss") + "_" + guid);

      if(!string.IsNullOrWhiteSpace(suffix))
      {
        result.Append("_" + suffix);
      }

      if(!string.IsNullOrWhiteSpace(fileExtension))
      {
        result.Append("." + fileExtension);
      }

      return result.ToString();
    }

    /// <summary>
    /// Get a filename based on the Guid.NewGuid()
    /// </summary>
    /// <remarks>The guid is removed its non path-safe-characters</remarks>
    /// <param name="withDateTime">Adds the current DateTime to the returned name, 
    /// yyyyMMddHHmmss --> 20160315111205 + name</param>
    /// <param name="fileExtension">The file extension, (without the period) to append to the filename</param>
    /// <param name="prefix">Optional prefix</param>
    /// <param name="suffix">Optional Suffix</param>
    /// <returns></returns>
    public static string GetUniquePathsafeShortName(bool withDateTime = false, string fileExtension = null, string prefix = null, string suffix = null)
    {
      StringBuilder result = new StringBuilder();
      if(!string.IsNullOrWhiteSpace(prefix))
      {
        result.Append(prefix + "_");
      }

      //Removing ends padding to get shorter guid
      var guid = Convert.ToBase64String(Guid.NewGuid().ToByteArray()).Replace("+", "").Replace("/", "");
      // Base64 of the 16 guid bytes is 22 characters plus the "==" padding. Dropping the last two
      // characters removes that padding, and taking out '+' and '/' can shorten it further, so the
      // result is at most 22 characters.
      guid = guid.Remove(guid.Length - 2, 2);

      if(withDateTime)
      {
        result.Append(DateTime.Now.ToString("yyyyMMddHHmmss") + "_" + guid);
      }
      else
      {
        result.Append(guid);
      }

      if(!string.IsNullOrWhiteSpace(suffix))
      {
        result.Append("_" + suffix);
      }

      if(!string.IsNullOrWhiteSpace(fileExtension))
      {
        result.Append("." + fileExtension);
      }
      //This operation will remove any file names unsafe characters
      return string.Concat(result.ToString().Split(Path.GetInvalidFileNameChars()));
    }

    /// <summary>
    /// Moves the file to the new path.
    /// </summary>
    /// <param name="filePath">file to move</param>
    /// <param name="newPath">move location</param>
    /// <param name="newFilePath">new file path</param>
    /// <returns></returns>
    public static bool TryMoveFile(string filePath, string newPath, out string newFilePath, string newFileName = null)
    {
      // The original file name is used only when newFileName is null.
      var fileName = newFileName ?? Path.GetFileName(filePath);
      try
      {
        // The path is combined inside the try block, so a null path argument also ends in false
        // instead of an exception.
        newFilePath = Path.Combine(newPath, fileName);

        // File.Move throws if the destination already exists. That case and every other failure
        // give the same false and null result.
        File.Move(filePath, newFilePath);
      }
      catch(Exception)
      {
        newFilePath = null;
        return false;
      }

      return true;
    }

    /// <summary>
    /// Copies the file into a new path, or new location
    /// </summary>
    /// <param name="sourcePath"></param>
    /// <param name="destinationPath"></param>
    /// <param name="destinationFileName"></param>
    /// <param name="overwrite"></param>
    /// <param name="newFilepath"></param>
    /// <returns></returns>
    public static bool TryCopyFile(string sourcePath, string destinationPath, out string newFilepath, string destinationFileName = null, bool overwrite = false)
    {
      var fileName = destinationFileName ?? Path.GetFileName(sourcePath);
      try
      {
        // The path is built inside the try block, so a null argument also ends in false.
        newFilepath = Path.Combine(destinationPath, fileName);

        File.Copy(sourcePath, Path.Combine(destinationPath, fileName), true);
      }
      catch(Exception)
      {
        newFilepath = null;
        return false;
      }

      return true;
    }

    /// <summary>
    /// Converts file to base64
    /// </summary>
    /// <param name="filePath">Path to file</param>
    /// <returns>A string containing base64 encoded value of a file</returns>
    public static string FileToBase64String(string filePath)
    {
      try
      {
        // A missing file and a failed read both return null, so callers cannot tell them apart.
        if(File.Exists(filePath))
        {
          return Convert.ToBase64String(File.ReadAllBytes(filePath));
        }
        else
        {
          return null;
        }
      }
      catch(Exception)
      {
        return null;
      }
    }

    /// <summary>
    /// Saves text to file
    /// </summary>
    /// <param name="text">Text to save</param>
    /// <param name="filePath">Full path to file</param>
    public static void SaveStringToFile(string text, string filePath)
    {
      // This creates or overwrites the file. Unlike the Try methods, it lets exceptions reach the
      // caller.
      File.WriteAllText(filePath, text);
    }

    public static bool TryDeleteFile(string filePath)
    {
      try
      {
        // A file that does not exist counts as deleted. The method returns false only when an
        // exception is thrown.
        if(File.Exists(filePath))
        {
          File.Delete(filePath);
        }
        return true;
      }
      catch
      {
        return false;
      }
    }

    /// <summary>
    /// True when the path names an existing file; a null, empty or blank path, a directory or an
    /// invalid path gives false.
    /// </summary>
    public static bool IsFileInPathExisting(this string filePath)
    {
      return !string.IsNullOrWhiteSpace(filePath) && File.Exists(filePath);
    }
  }
}
