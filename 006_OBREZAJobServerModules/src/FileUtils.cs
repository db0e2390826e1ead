using System;
using System.IO;
using OBREZA.JobServer.Abstract;
using OBREZA.JobServer.Plugin;
using System.Linq;

namespace OBREZA.JobServer.Modules
{
    public abstract class FileUtils
    {
        /* ======== */
        /* METHODS  */
        /* ======== */
        #region METHODS

        /// <summary>
        /// Returns a string that represents the size of a file.
        /// </summary>
        /// <param name="fileLength"></param>
        /// <returns></returns>
        public static string FileLengthSize(long fileLength)
        {
            string[] suffix = { "B", "KB", "MB", "GB", "TB", "PB", "EB" };
            if (fileLength == 0)
            {
                return (string)("0" + suffix[0]);
            }
            else
            {
                long bytes = Math.Abs(fileLength);
                // The power of 1024 picks the unit. For 1536 bytes, log base 1024 is about 1.06,
                // so place = 1 and the result is 1.5KB. The sign of a negative length is put back
                // afterwards.
                int place = Convert.ToInt32(Math.Floor(Math.Log(bytes, 1024)));
                double num = Math.Round(bytes / Math.Pow(1024, place), 1);
                return (Math.Sign(fileLength) * num).ToString() + suffix[place];
            }
        }

        /// <summary>
        /// Returns true if the specified file extension exists in the specified collection
        /// </summary>
        /// <param name="extensions"></param>
        /// <returns></returns>
        public static bool MatchingExtension(string filename, string[] extensions)
        {
            bool found = false;
            // The comparison ignores case, and each entry must include the leading dot, as
            // GetExtension returns it.
            string ext = Path.GetExtension(filename).ToLower();

            foreach (string s in extensions)
            {
                if (s.ToLower() == ext)
                {
                    found = true;
                    break;
                }
            }
            return found;
        }

        /// <summary>
        /// Indicates the delta between two paths
        /// </summary>
        /// <remarks>
        /// The first path must be a subset of the second path.
        /// For examples, see the code comments for FileUtilsTests.TestGetDeltaPath
        /// </remarks>
        /// <param name="basePath"></param>
        /// <param name="comparePath"></param>
        /// <returns></returns>
        /// <exception cref="System.Exception">Compare path is not a subset of the base path.</exception>
        public static string GetDeltaPath(string basePath, string comparePath)
        {
            // This is a plain substring test, not a path-prefix test, so the base must occur
            // within the compare path's text before the full paths are compared.
            if (!comparePath.Contains(basePath))
                throw new System.Exception("The comparative path is not a subset of the base path.");

            var dirBase = new DirectoryInfo(basePath);
            var dirCompare = new DirectoryInfo(comparePath);

            if (dirBase.FullName == dirCompare.FullName)
                return string.Empty;

            // The part of the full compare path after the base path, with leading backslashes
            // removed. For base C:\a and compare C:\a\b\c the result is b\c.
            string endPath = LTrimPath(dirCompare.FullName.Substring(dirBase.FullName.Length, dirCompare.FullName.Length - dirBase.FullName.Length));

            return endPath;
        }

        public static string GetTempFilePath(string eventualFilePath)
        {
            if (string.IsNullOrWhiteSpace(eventualFilePath))
                return null;

            string dir = Path.GetDirectoryName(eventualFilePath);
            if (string.IsNullOrWhiteSpace(dir) || !Directory.Exists(dir))
                return null;

            string fn = Path.GetFileNameWithoutExtension(eventualFilePath);
            string ext = Path.GetExtension(eventualFilePath);

            // The temp name keeps the original extension. For C:\out\report.csv it is
            // C:\out\report.jobservertemp.csv.
            string tempFilePath = Path.Combine(dir, fn + ".jobservertemp" + ext);
            // Any existing temp file is replaced by an empty one. Null is returned if it cannot be
            // deleted or written, or if the target folder does not exist.
            if (File.Exists(tempFilePath))
            {
                try
                {
                    File.Delete(tempFilePath);
                }
                catch (Exception)
                {
                    return null;
                }
            }

            try
            {
                File.WriteAllText(tempFilePath, "");
            }
            catch (Exception)
            {
                return null;
            }

            return tempFilePath;
        }

        public static string LTrimPath(string path)
        {
            if (!String.IsNullOrEmpty(path))
            {
                if (path.Length > 0)
                {
                    while (path.StartsWith(@"\"))
                        path = path.Substring(1, path.Length - 1);
                }
            }
            return path;
        }

        public static string RTrimPath(string path)
        {
            if (!String.IsNullOrEmpty(path))
            {
                if (path.Length > 0)
                {
                    while (path.EndsWith(@"\"))
                        path = path.Substring(0, path.Length - 1);
                }
            }
            return path;
        }

        public static bool DoesPathLookLikeDirectory(string path)
        {
            if (String.IsNullOrEmpty(path))
                return false;

            if (File.Exists(path))
                return false;

            if (Directory.Exists(path))
                return true;

            string dirPath = Path.GetDirectoryName(path);
            string ext = Path.GetExtension(path);

            // A path that does not exist counts as a directory only when its parent folder exists
            // and it has no extension.
            if (Directory.Exists(dirPath) && ext.Length == 0)
                return true;

            return false;
        }

        public static bool DoesPathLookLikeFilename(string path)
        {
            if (String.IsNullOrEmpty(path))
                return false;

            if (File.Exists(path))
                return true;

            string dirPath = Path.GetDirectoryName(path);
            string ext = Path.GetExtension(path);

            // A path that does not exist counts as a file name only when its parent folder exists
            // and it has an extension.
            if (Directory.Exists(dirPath) && ext.Length > 0)
                return true;

            return false;
        }

        internal static bool IsDirectoryEmpty(string path)
        {
            bool empty = false;

            try
            {
                DirectoryInfo di = new DirectoryInfo(path);
                // A folder that is missing or cannot be read gives false, so callers never delete
                // it.
                if (!di.Exists) return false;

                var dirs = di.EnumerateDirectories();
                if (dirs.Count() > 0) return false;

                var files = di.EnumerateFiles();
                if (files.Count() == 0) empty = true;
            }
            catch (Exception)
            {
                // something went awry
            }

            return empty;
        }

        internal static void RemoveEmptySubdirectories(string path)
        {
            try
            {
                DirectoryInfo di = new DirectoryInfo(path);
                if (!di.Exists) return;

                var dirs = di.EnumerateDirectories();
                foreach (var d in dirs)
                {
                    // Children are cleaned first so a folder that held only empty folders is
                    // itself empty by the time it is tested.
                    RemoveEmptySubdirectories(d.FullName);
                    if (IsDirectoryEmpty(d.FullName))
                        d.Delete();
                }
            }
            catch (Exception)
            {
                // something went awry
            }
        }

        internal static void RemoveEmptyTransientSubdirectories(FileGroups fileGroups)
        {
            if (fileGroups == null || fileGroups.Groups == null || fileGroups.GroupCount == 0)
                return;

            try
            {
                var di = new DirectoryInfo(fileGroups.BasePath);
                if (!di.Exists)
                    return;

                var dirs = di.EnumerateDirectories();
                foreach (var d in dirs)
                {
                    var found = false;
                    foreach (var g in fileGroups.Groups)
                    {
                        // Contains is a substring match, so a group path can also match a sibling
                        // folder whose name starts with the same text.
                        if (g.Path.Contains(d.FullName))
                        {
                            found = true;
                            break;
                        }
                    }

                    if (found)
                    {
                        RemoveEmptySubdirectories(d.FullName);
                        var d2 = new DirectoryInfo(d.FullName);
                        // Delete without recursion throws if the folder still holds files; the
                        // outer catch then stops processing the remaining folders.
                        d2.Delete();
                    }
                }
            }
            catch (Exception)
            {
                // something went awry
            }
        }

        #endregion
    }
}
