using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace OBREZA.JobServer.Modules
{
  /// <summary>
  /// Helpers for forward-slash FTP paths and their conversion to and from local paths.
  /// </summary>
  public abstract class FtpUtils
  {
    /// <summary>
    /// Supported protocol record. SFTP is not currently supported by .NET, but pass-through approach will allow for custom SFTP processor.
    /// </summary>
    public enum ProtocolType
    {
      Auto,
      FTP,
      FTPS,
      SFTP
    }

    #region FTP Utilities

    /// <summary>
    /// Returns the part of an FTP path after the last forward slash.
    /// </summary>
    /// <param name="path"></param>
    /// <returns></returns>
    public static string GetFilenameFromPath(string path)
    {
      string fileName = string.Empty;

      if (!string.IsNullOrWhiteSpace(path))
      {
        int fileNameStart = path.LastIndexOf('/');
        if (fileNameStart >= 0)
        {
          // e.g. "/a/b/c.txt" gives "c.txt"; a path ending in '/' gives an empty string.
          fileName = path.Substring(fileNameStart + 1, path.Length - fileNameStart - 1);
        }
        else
        {
          fileName = path;
        }
      }

      return fileName;
    }

    /// <summary>
    /// Turns a full FTP path into just the folder name.
    /// </summary>
    /// <param name="path"></param>
    /// <returns></returns>
    public static string GetFolderFromPath(string path)
    {
      string folderContainingPath = string.Empty;

      if (!string.IsNullOrWhiteSpace(path))
      {
        int fileNameStart = path.LastIndexOf('/');
        // A slash at index 0, or no slash, both give "/" as the folder.
        if (fileNameStart > 0)
        {
          folderContainingPath = path.Substring(0, fileNameStart);
        }
        else
        {
          folderContainingPath = "/";
        }
      }

      return folderContainingPath;
    }

    /// <summary>
    /// Returns they name of the folder or file at the end of the FTP path.
    /// </summary>
    /// <param name="path"></param>
    /// <returns></returns>
    public static string GetTopFolderFromPath(string path)
    {
      return GetFilenameFromPath(path);
    }

    /// <summary>
    /// Wildcard path matching, done here because core SFTP lib doesn't use the same filename matching style as FTP matching.
    /// </summary>
    /// <param name="path"></param>
    /// <param name="spec"></param>
    /// <returns></returns>
    public static bool PathMatchSpec(string path, string spec)
    {
      // Only * and ? are wildcards; everything else is escaped, and the whole name must match,
      // ignoring case.
      var pattern = "^" + Regex.Escape(spec).Replace("\\*", ".*").Replace("\\?", ".") + "$";
      return Regex.IsMatch(path, pattern, RegexOptions.IgnoreCase);
    }
    #endregion

    #region Protocol Independent Utilities

    /// <summary>
    /// Converts an FTP path to a filesystem path
    /// </summary>
    /// <param name="path"></param>
    /// <returns></returns>
    public static string FtpPathToFilePath(string path)
    {
      // Build list of invalid filepath characters
      char[] invalidPathChars = Path.GetInvalidPathChars();

      // Convert FTP forward slash path to filesystem backslashes. No problem with UNC paths.
      string converted = path.Replace("/", @"\");
      // Convert any invalid file path characters to underscores (this may not be perfect...)
      for (int i = 0; i < invalidPathChars.Length; ++i)
      {
        // Slashes are converted before this loop, so they are not replaced with underscores.
        converted = converted.Replace(invalidPathChars[i], '_');
      }

      // There were some paths that had slash-slash issues. Attempt to resolve this by replacing double backslashes that resulted from replacement of slash-slash (a leading UNC "\\" stays).
      while (converted.LastIndexOf(@"\\") > 0)
      {
        converted = converted.Remove(converted.LastIndexOf(@"\\"), 1);
      }

      return converted;
    }

    /// <summary>
    /// Converts a filesystem path to an FTP path
    /// </summary>
    /// <param name="path"></param>
    /// <returns></returns>
    public static string FilePathToFtpPath(string path)
    {
      // Convert system slashes to FTP
      if (path.Contains(@":\"))
        throw new Exception("Conversion of local filesystem path to FTP path failed. Cannot contain drive specification.");
      // This also rejects any doubled backslash, not only a leading UNC prefix.
      if (path.Contains(@"\\"))
        throw new Exception("Conversion of local filesystem path to FTP path failed. Cannot contain UNC path with server or share name.");

      // Convert system slashes to FTP
      return path.Replace(@"\", "/");
    }

    /// <summary>
    /// Gets the delta/difference between the Base FTP path and the other including FTP path.
    /// </summary>
    /// <param name="basePath"></param>
    /// <param name="comparePath"></param>
    /// <returns></returns>
    public static string GetDeltaPath(string basePath, string comparePath)
    {
      basePath = basePath ?? "";
      comparePath = comparePath ?? "";

      // Early exit if the comparison path doesn't start with the base path.
      if (comparePath.StartsWith(basePath) == false)
      {
        // Unlike the filesystem version, a compare path outside the base gives an empty string
        // instead of throwing.
        return string.Empty;
      }

      // Early exit if the paths are the same
      if (basePath.ToLower() == comparePath.ToLower())
      {
        return string.Empty;
      }

      return FtpUtils.LTrimPath(comparePath.Substring(basePath.Length, comparePath.Length - basePath.Length));
    }

    /// <summary>
    /// Combines two FTP paths. Forces FTP slashes (converts filesystem slashes).
    /// </summary>
    /// <param name="first"></param>
    /// <param name="second"></param>
    /// <returns></returns>
    public static string Combine(string first, string second)
    {
      // If the first path is empty, or null, simply concatenate with one slash forced at the front.
      if (string.IsNullOrEmpty(first))
      {
        // Backslashes are converted before trimming, so "\x\" gives "/x".
        return @"/" + LTrimPath(RTrimPath(second.Replace("\\", "/")));
      }

      // If the second path is empty, or null, simply right trim the string of one or more slashes at the end.
      if (string.IsNullOrEmpty(second))
      {
        // Here the first path keeps its backslashes; only trailing forward slashes are removed.
        return RTrimPath(first);
      }

      // Left trim and right trim slashes so that they can be added back correctly.
      while (first.EndsWith(@"/"))
      {
        first = first.Substring(0, first.Length - 1);
      }

      while (second.StartsWith(@"/"))
      {
        second = second.Substring(1, second.Length - 1);
      }

      return first + @"/" + second.Replace("\\", "/");
    }

    /// <summary>
    /// Left trims the given FTP path of forward slashes.
    /// </summary>
    /// <param name="path">Path to trim</param>
    /// <returns>Left trimmed path</returns>
    public static string LTrimPath(string path)
    {
      if (!string.IsNullOrEmpty(path))
      {
        while (path.StartsWith("/"))
        {
          path = path.Substring(1, path.Length - 1);
        }
      }
      return path;
    }

    /// <summary>
    /// Right trims the given FTP path of forward slashes.
    /// </summary>
    /// <param name="path">Path to trim</param>
    /// <returns>Right trimmed path</returns>
    public static string RTrimPath(string path)
    {
      if (!string.IsNullOrEmpty(path))
      {
        while (path.EndsWith("/"))
        {
          path = path.Substring(0, path.Length - 1);
        }
      }
      return path;
    }
    #endregion

    /// <summary>
    /// Given a list of filepaths, returns the base path of the group of files.
    /// </summary>
    /// <param name="files">File paths to check</param>
    /// <param name="startingEntry">Starting entry to use comparison with, to allow for constraining search.</param>
    /// <param name="endingEntry">Ending entry to use comparison with, to allow for constraining search.</param>
    /// <returns></returns>
    public static string GetCommonBasePath(System.Collections.Generic.IEnumerable<string> files, int? startingEntry = null, int? endingEntry = null)
    {
      string path = string.Empty;

      // Default to whole range
      if (startingEntry < 0 || startingEntry == null)
        startingEntry = 0;
      // Bounds are clamped to the list; with an empty list the end is -1 and the loop does not
      // run, giving an empty string.
      if (endingEntry > (files.Count() - 1) || endingEntry == null)
        endingEntry = files.Count() - 1;

      for (int i = startingEntry.Value; i <= endingEntry; ++i)
      {
        FileInfo info = new FileInfo(files.ElementAt(i));

        if (path.Length == 0)
          path = info.DirectoryName;
        else
        {
          // Walk up from the current path until it holds this file's directory, so files in sibling
          // directories give their shared parent.
          while (path.Length > 0 && (info.DirectoryName + Path.DirectorySeparatorChar).StartsWith(path.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar) == false)
            path = Path.GetDirectoryName(path) ?? string.Empty;
        }
      }
      return path;
    }
  }
}
