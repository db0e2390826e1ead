using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace OBREZA.JobServer.Modules
{
  // Filesystem utilities
  public abstract class FileUtils
  {

    #region File Check Utilities

    /// <summary>
    /// Size of the file, in terms of bytes
    /// </summary>
    /// <param name="fileLength">Size of the file in bytes</param>
    /// <returns>File size expressed in bytes, KB, MB, GB, TB, PB, or EB</returns>
    public static string FileLengthSize(long fileLength)
    {
      string[] sizes = { "B", "KB", "MB", "GB", "TB", "PB", "EB" };
      if (fileLength == 0)
        return "0" + sizes[0];
      // Convert given file length into expected string length
      long bytes = Math.Abs(fileLength);
      // The unit index is the base-1024 logarithm of the size, e.g. 1536 gives place 1 and 1.5KB.
      int place = Convert.ToInt32(Math.Floor(Math.Log(bytes, 1024)));
      double num = Math.Round(bytes / Math.Pow(1024, place), 1);
      // The sign is put back after working on the absolute value, so -2048 gives -2KB.
      return (Math.Sign(fileLength) * num).ToString() + sizes[place];
    }


    /// <summary>
    /// Checks whether file's extension falls within the given array of string file extensions.
    /// </summary>
    /// <param name="filename">Filename or complete filepath to file in question. Can include extralanous '.'.</param>
    /// <param name="extensions">Extensions to check for. Can include '.', but can also be given without.</param>
    /// <returns>True if given filename or path appears to have one of given extension.</returns>
    public static bool MatchingExtension(string filename, string[] extensions)
    {
      // Default get extension, grab last value after '.'
      bool foundMatch = false;
      // Filename extension
      string ext = Path.GetExtension(filename).ToLower();
      // Check against array
      foreach (string e in extensions)
      {
        // Both sides are lowercased, and the dot is added where the extension is given without it.
        if (("." + e.TrimStart('.')).ToLower() == ext)
        {
          foundMatch = true;
          break;
        }
      }
      return foundMatch;
    }

    #endregion

    #region NEW (2019.2.23) Transient folder structure PATH utilities

    /// <summary>
    /// Compares the comparePath to the basePath and returns the delta of folders.
    /// </summary>
    /// <param name="comparePath">Absolute Path (including basePath)</param>
    /// <param name="basePath">Subset of the Absolute Path (aka: Without "Days\Other\RelativeFolderInFiles")</param>
    /// <returns>Relative Path</returns>
    public static string GetDeltaPath(string basePath, string comparePath)
    {
      // The compare path must start with the base path's whole folder names; the test is case-sensitive.
      if ((comparePath + Path.DirectorySeparatorChar).StartsWith(basePath.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar) == false)
      {
        throw new System.Exception("The comparative path is not a subset of the base path.");
      }

      DirectoryInfo baseDirInfo = new DirectoryInfo(basePath);
      DirectoryInfo compareDirInfo = new DirectoryInfo(comparePath);

      // Early exit if the absolute paths are the same.
      if (baseDirInfo.FullName == compareDirInfo.FullName)
      {
        return string.Empty;
      }

      // e.g. base C:\A and compare C:\A\B\C give "B\C" once the leading backslash is trimmed.
      return FileUtils.LTrimPath(compareDirInfo.FullName.Substring(baseDirInfo.FullName.Length, compareDirInfo.FullName.Length - baseDirInfo.FullName.Length));
    }
    #endregion NEW (2019.2.23) Transient folder structure PATH utilities

    #region (2019.4.23) [JBOSS 914] Check destination folder

    public static string GetTempFilePath(string eventualFilePath)
    {
      if (string.IsNullOrWhiteSpace(eventualFilePath))
      {
        return null;
      }

      // Parse destination file path and intended file name
      var dstFolder = Path.GetDirectoryName(eventualFilePath);
      // Returns null when the destination folder is missing, so callers can tell the folder cannot
      // be written.
      if (string.IsNullOrWhiteSpace(dstFolder) || Directory.Exists(dstFolder) == false)
      {
        return null;
      }

      // We can't just use GetTempFile because the extension might have meaning, so specify temp intent in the filename.
      var eventualFileNameOnly = Path.GetFileNameWithoutExtension(eventualFilePath);
      var ext = Path.GetExtension(eventualFilePath);
      // e.g. C:\Out\report.pdf becomes C:\Out\report.jobservertemp.pdf, keeping the real extension
      // last.
      var tempFilePath = Path.Combine(dstFolder, eventualFileNameOnly + ".jobservertemp" + ext);

      // Try to delete the file
      if (File.Exists(tempFilePath))
      {
        try
        {
          // A leftover temp file from an earlier run is removed first; if that fails the folder
          // counts as unusable.
          File.Delete(tempFilePath);
        }
        catch (Exception)
        {
          return null;
        }
      }

      // Attempt to write test text file to destination location.
      try
      {
        // Writing an empty file proves write access and leaves the temp file in place for the
        // caller.
        File.WriteAllText(tempFilePath, "");
      }
      catch (Exception)
      {
        return null;
      }


      return tempFilePath;
    }
    #endregion

    #region PATH Utilities

    /// <summary>
    /// Left trims the given path of backslashes.
    /// </summary>
    /// <param name="path">Path to trim</param>
    /// <returns>Left trimmed path</returns>
    public static string LTrimPath(string path)
    {
      if (string.IsNullOrEmpty(path) != true)
      {
        if (path.Length > 0)
        {
          while (path.StartsWith("\\"))
          {
            path = path.Substring(1, path.Length - 1);
          }
        }
      }
      return path;
    }

    /// <summary>
    /// Right trims the given path of backslashes.
    /// </summary>
    /// <param name="path">Path to trim</param>
    /// <returns>Right trimmed path</returns>
    public static string RTrimPath(string path)
    {
      if (string.IsNullOrEmpty(path) != true)
      {
        if (path.Length > 0)
        {
          while (path.EndsWith("\\"))
          {
            path = path.Substring(0, path.Length - 1);
          }
        }
      }
      return path;
    }
    #endregion

    #region Filesystem check utilities

    /// <summary>
    /// Checks whether the given file path looks more like a directory, or a filename. Doesn't actually check whether the path or file exists.
    /// </summary>
    /// <param name="path">String filepath presumably to be used for reading or writing to a file.</param>
    /// <returns>True if the string looks more like a directory, and doesn't appear to contain a filename (or extension).</returns>
    public static bool DoesPathLookLikeDirectory(string path)
    {
      // Early exit if null
      if (string.IsNullOrEmpty(path))
      {
        return false;
      }
      else
      {
        // Early exit if the path exists as a file
        if (File.Exists(path) == true)
        {
          return false;
        }
        // Early exit if the path exists as a directory
        else if (Directory.Exists(path) == true)
        {
          // An existing directory wins before the extension test, so a folder named "x.d" still
          // counts as a directory.
          return true;
        }
        else
        {
          // Check for a folder path at the beginning of the path.
          string testDirectory = System.IO.Path.GetDirectoryName(path);
          // Check if an extension exists.
          string testExtension = System.IO.Path.GetExtension(path);
          // Consider this test to be true if it looks like a path, and doesn't look like a file.
          if (Directory.Exists(testDirectory) == true && testExtension.Length == 0)
          {
            return true;
          }
          else
            return false;
        }
      }
    }

    public static bool DoesPathLookLikeFilename(string path)
    {
      // Early exit if null
      if (string.IsNullOrEmpty(path))
      {
        return false;
      }
      else
      {
        // Early exit if the path exists as a file
        if (File.Exists(path) == true)
        {
          return true;
        }
       else
        {
          // Check for a folder path at the beginning of the path.
          string testDirectory = System.IO.Path.GetDirectoryName(path);
          // Check if an extension exists.
          string testExtension = System.IO.Path.GetExtension(path);
          // Consider this test to be true if it looks like a path, and does look like a file with an extension.
          if (Directory.Exists(testDirectory) == true && testExtension.Length > 0)
          {
            return true;
          }
          else
            return false;
        }
      }
    }
    #endregion

    #region RemoveEmptySubdirectories

    internal static bool IsDirectoryEmpty(string path)
    {
      bool isEmpty = false;
      try
      {
        DirectoryInfo info = new DirectoryInfo(path);

        // Early exit if folder doesn't exist.
        if (info.Exists == false)
        {
          return false;
        }

        IEnumerable<DirectoryInfo> folders = info.EnumerateDirectories();
        // Any subfolder makes the directory non-empty, even one that is itself empty.
        if (folders.Count() > 0)
        {
          return false;
        }
        IEnumerable<FileInfo> files = info.EnumerateFiles();
        if (files.Count() == 0)
        {
          isEmpty = true;
        }
      }
      catch (Exception)
      { }

      // Errors such as denied access are swallowed and report the folder as not empty, so it is
      // never deleted.
      return isEmpty;
    }

    internal static void RemoveEmptySubdirectories(string path)
    {
      try
      {
        DirectoryInfo directoryInfo = new DirectoryInfo(path);

        // Early exit if folder doesn't exist.
        if (directoryInfo.Exists == false)
        {
          return;
        }

        // Get subdirectories
        IEnumerable<DirectoryInfo> foldersToTest = directoryInfo.EnumerateDirectories();
        foreach (var subdir in foldersToTest)
        {
          // Recurses first so nested empty folders are removed bottom-up and their parents can
          // then be found empty.
          RemoveEmptySubdirectories(subdir.FullName);
          if (IsDirectoryEmpty(subdir.FullName) == true)
          {
            subdir.Delete();
          }
        }
      }
      catch (Exception)
      { }
    }

    internal static void RemoveEmptyTransientSubdirectories(Plugin.FileGroups fileGroups)
    {
      if (fileGroups == null || fileGroups.Groups == null || fileGroups.GroupCount == 0)
        return;

      try
      {
        DirectoryInfo directoryInfo = new DirectoryInfo(fileGroups.BasePath);

        // Early exit if base folder doesn't exist.
        if (directoryInfo.Exists == false)
        {
          return;
        }

        // Get subdirectories
        IEnumerable<DirectoryInfo> foldersToTest = directoryInfo.EnumerateDirectories();
        // Validate that the list of folders are not in the valid group of paths (meaning, they are everything outside of the groups atm)
        foreach (var subdir in foldersToTest)
        {
          bool foundMatch = false;
          foreach (var group in fileGroups.Groups)
          {
            // If the group path revolves around, or is a child of this folder, then it's in-use and should not be deleted
            if ((group.Path + Path.DirectorySeparatorChar).StartsWith(subdir.FullName + Path.DirectorySeparatorChar))
            {
              foundMatch = true;
              break;
            }
          }
          // If folders aren't in groups, they should be deleted (a subdirectory check is performed first)
          if (foundMatch == true)
          {
            continue;
          }
          RemoveEmptySubdirectories(subdir.FullName);
          var dir = new DirectoryInfo(subdir.FullName);
          // As in RemoveEmptySubdirectories, a folder that still holds files is kept, so the loop
          // goes on with the next folder.
          if (IsDirectoryEmpty(dir.FullName) == true)
            dir.Delete();
        }
      }
      catch (Exception)
      { }
    }
    #endregion RemoveEmptySubdirectories
  }
}
