/*
 * Wraps one S3 client to list, download, delete and upload objects in a single bucket, and reports
 * progress and problems through the owning module's activity log and messages. The client is
 * created on the first S3 call from the stored credentials and a region taken from the bucket name
 * or the configured region, and Dispose releases it. DownloadFiles and DeleteFiles take object
 * keys, with or without a leading slash, such as those ListFilesRecursive returns, while
 * UploadFiles takes local file paths. Every S3 call blocks on its task with .Result, so failures
 * arrive as AggregateException, which is why the catch filters inspect InnerException. Each batch
 * method handles files one at a time, logs a failure and moves on, sets hadWarnings on any
 * failure, and returns the items it handled.
 */
using Amazon;
using Amazon.Runtime;
using Amazon.S3;
using Amazon.S3.Model;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading;
using OBREZA.JobServer.Plugin;

namespace OBREZA.JobServer.Modules.AWSS3
{
    /// <summary>
    /// Helper class for AWS S3 operations.
    /// </summary>
    internal class S3Helper : IDisposable
    {
        /// <summary>
        /// Serves as the S3 prefix delimiter in listings and as the separator swapped for the local
        /// directory separator; DELIMITER[0] is used where a char is needed.
        /// </summary>
        public const string DELIMITER = "/";
        /// <summary>
        /// Supplies the ActivityLog and SetMessage used for all reporting in the batch methods.
        /// </summary>
        public ModuleBase Module { get; private set; } = null;

        private IAmazonS3 _s3Client = null;

        private IAmazonS3 S3Client
        {
            get
            {
                // If GetS3Client throws because the region cannot be resolved, the field stays
                // null and the next access tries again.
                if (this._s3Client == null)
                {
                    this._s3Client = GetS3Client();
                }
                return this._s3Client;
            }
        }

        private readonly string _accessKey = null;
        private readonly string _secretKey = null;
        private readonly string _region = null;
        /// <summary>
        /// Besides naming the target bucket, the bucket name is parsed first by
        /// GetRegionEndpointFromName to pick the region.
        /// </summary>
        private readonly string _bucket = null;


        /// <summary>
        /// Constructor for the S3Helper class.
        /// </summary>
        /// <param name="module"></param>
        /// <param name="accessKey"></param>
        /// <param name="secretKey"></param>
        /// <param name="region"></param>
        /// <param name="bucket"></param>
        public S3Helper(ModuleBase module, string accessKey, string secretKey, string region, string bucket)
        {
            // Nothing is validated or contacted here, so a bad region only surfaces as an
            // exception on the first S3 call.
            this.Module = module;
            this._accessKey = accessKey;
            this._secretKey = secretKey;
            this._region = region;
            this._bucket = bucket;
        }

        /// <summary>
        /// Exceptions from disposing are swallowed; because the field is reset to null, any later
        /// S3 call lazily builds a new client.
        /// </summary>
        public void Dispose()
        {
            try
            {
                this._s3Client?.Dispose();
                this._s3Client = null;
            }
            catch { }
        }

        /// <summary>
        /// Lists files in the specified S3 bucket path with the specified filename pattern, optionally including subfolders.
        /// </summary>
        /// <param name="originalPath"></param>
        /// <param name="path"></param>
        /// <param name="includeSubfolders"></param>
        /// <param name="filenamePattern"></param>
        /// <param name="includeRegex"></param>
        /// <param name="excludeRegex"></param>
        /// <param name="token"></param>
        public List<string> ListFilesRecursive(string originalPath, string path, bool includeSubfolders, string filenamePattern, string includeRegex = null, string excludeRegex = null, CancellationToken token = default)
        {
            // Both paths are normalised to end with "/", e.g. null becomes "/" and "in" becomes
            // "in/", so they can be compared with the folder part of each key.
            if (string.IsNullOrWhiteSpace(path))
            {
                path = string.Empty;
            }
            if (string.IsNullOrWhiteSpace(originalPath))
            {
                originalPath = string.Empty;
            }
            if (!path.EndsWith(DELIMITER))
            {
                path += DELIMITER;
            }
            if (!originalPath.EndsWith(DELIMITER))
            {
                originalPath += DELIMITER;
            }

            // A root path "/" becomes an empty prefix so the bucket top level is listed; the
            // delimiter makes S3 return only direct children as objects and group deeper keys into
            // CommonPrefixes, at most 1000 entries per page.
            var request = new ListObjectsV2Request
            {
                BucketName = this._bucket,
                Prefix = path == DELIMITER ? string.Empty : path,
                Delimiter = DELIMITER,
                MaxKeys = 1000
            };

            Regex includeRegExRegex = null;
            Regex excludeRegExRegex = null;

            // A blank pattern becomes "*.*", which PathMatchSpec turns into ^.*\..*$, so only file
            // names containing a dot pass it.
            if (string.IsNullOrWhiteSpace(filenamePattern))
            {
                filenamePattern = "*.*";
            }
            if (!string.IsNullOrWhiteSpace(includeRegex))
            {
                // Both regexes are matched case-insensitively against the full key, not just the
                // file name; an invalid pattern throws here before any S3 request.
                includeRegExRegex = new Regex(includeRegex, RegexOptions.IgnoreCase);
            }
            if (!string.IsNullOrWhiteSpace(excludeRegex))
            {
                excludeRegExRegex = new Regex(excludeRegex, RegexOptions.IgnoreCase);
            }

            if (string.IsNullOrWhiteSpace(originalPath))
            {
                originalPath = "/";
            }
            string continuationToken = null;

            var files = new List<string>();
            do
            {
                request.ContinuationToken = continuationToken;
                // Blocking on the task; S3 errors are not caught in this method and reach the
                // caller wrapped in AggregateException.
                var response = this.S3Client.ListObjectsV2Async(request, token).Result;

                // Each common prefix such as "in/sub/" is listed by a recursive call with the same
                // originalPath and filters, and its results are added before this page's own
                // objects.
                if (includeSubfolders && response.CommonPrefixes != null)
                {
                    foreach (var folder in response.CommonPrefixes)
                    {
                        files.AddRange(ListFilesRecursive(originalPath, folder, includeSubfolders, filenamePattern, includeRegex, excludeRegex, token));
                    }
                }

                if (response.S3Objects != null)
                {
                    foreach (var obj in response.S3Objects)
                    {
                        // Folder part of the key including the trailing slash, e.g. "in/sub/a.txt"
                        // gives "in/sub/" and "a.txt" at the root gives "/", matching the
                        // normalised originalPath form.
                        var objectFullPath = obj.Key.Contains(DELIMITER) ? obj.Key.Substring(0, obj.Key.LastIndexOf(DELIMITER[0]) + 1) : DELIMITER;
                        // In non-recursive mode only objects whose folder equals originalPath are
                        // kept.
                        if (!includeSubfolders && objectFullPath != originalPath)
                        {
                            continue;
                        }

                        // Wildcard test on the file name only; a zero-length folder marker key
                        // like "in/" has an empty name, which "*.*" never matches.
                        if (!PathMatchSpec(obj.Key, filenamePattern))
                        {
                            continue;
                        }
                        // The include regex must match and the exclude regex must not; both are
                        // applied after the wildcard.
                        if (includeRegExRegex != null)
                        {
                            var match = includeRegExRegex.Match(obj.Key);
                            if (!match.Success)
                            {
                                continue;
                            }
                        }
                        if (excludeRegExRegex != null)
                        {
                            var match = excludeRegExRegex.Match(obj.Key);
                            if (match.Success)
                            {
                                continue;
                            }
                        }

                        files.Add(obj.Key);
                    }
                }

                // IsTruncated is nullable and null counts as false, ending paging; a cancellation
                // stops the loop after the current page and returns the partial list without
                // throwing.
                continuationToken = response.IsTruncated.GetValueOrDefault() ? response.NextContinuationToken : null;
            } while (continuationToken != null && !token.IsCancellationRequested);

            return files;
        }

        /// <summary>
        /// Downloads the specified files from the S3 bucket to the local destination folder.
        /// </summary>
        /// <param name="files"></param>
        /// <param name="isMove"></param>
        /// <param name="DestinationFolder"></param>
        /// <param name="IgnoreIfSameSize"></param>
        /// <param name="ReplicateSubfolders"></param>
        /// <param name="token"></param>
        /// <param name="hadWarnings"></param>
        public List<string> DownloadFiles(List<string> files, bool isMove, string DestinationFolder, bool IgnoreIfSameSize, bool ReplicateSubfolders, CancellationToken token, out bool hadWarnings)
        {
            // hadWarnings is assigned first because it is an out parameter and each failure path
            // only sets it to true.
            hadWarnings = false;
            string basePath = string.Empty;

            var processed = new List<string>();
            foreach (var file in files)
            {
                try
                {
                    // Turns the key into a relative local path, e.g. "in/sub/a.txt" becomes
                    // "in\sub\a.txt" on Windows.
                    var separatorConvertedPath = file.Replace(DELIMITER, Path.DirectorySeparatorChar.ToString());

                    var destination = DestinationFolder;
                    // Without replication every file lands directly in DestinationFolder, so equal
                    // file names from different folders map to the same local path.
                    if (ReplicateSubfolders)
                    {
                        var directory = Path.GetDirectoryName(separatorConvertedPath);
                        // A bare separator from a key like "/a.txt" is ignored, and the leading
                        // separator is trimmed because Path.Combine discards the first argument
                        // when the second is rooted.
                        if (!string.IsNullOrWhiteSpace(directory) && directory != ("" + Path.DirectorySeparatorChar))
                        {
                            destination = Path.Combine(DestinationFolder, directory.TrimStart(Path.DirectorySeparatorChar));
                        }
                    }
                    destination = Path.Combine(destination, Path.GetFileName(separatorConvertedPath));

                    // Keys containing ".." segments can resolve outside DestinationFolder; such
                    // files are logged as errors and skipped without contacting S3.
                    if (!IsInsideFolder(DestinationFolder, destination))
                    {
                        hadWarnings = true;
                        this.Module.ActivityLog.SetError("Destination path is outside the destination folder for: " + file, null, true);
                        continue;
                    }

                    // basePath is never reassigned in this method, so the key is the file with one
                    // leading "/" removed.
                    var key = basePath + file.Substring(file.StartsWith(DELIMITER) ? 1 : 0);
                    var needsDownload = true;

                    var sourceSize = 0L;
                    var destSize = 0L;

                    // The size check runs only when a local file already exists; after a 404
                    // sourceSize stays 0, so only an empty local file then counts as the same size
                    // and is skipped.
                    if (IgnoreIfSameSize && File.Exists(destination))
                    {
                        try
                        {
                            var objMetadata = this.S3Client.GetObjectMetadataAsync(this._bucket, key, token).Result;
                            sourceSize = objMetadata.ContentLength;
                        }
                        catch (AggregateException ae) when (ae.InnerException is AmazonS3Exception s3ex && s3ex.StatusCode == HttpStatusCode.NotFound)
                        {
                            // Let through, a true 404 here is unlikely since we listed it already, so either it failed to delete previously or was deleted externally in between.
                        }
                        catch (Exception ex)
                        {
                            // A failed metadata lookup logs a warning and skips the file entirely,
                            // so it is neither downloaded nor deleted.
                            hadWarnings = true;
                            this.Module.ActivityLog.SetWarning("Failed to check file size for: " + file, ex);
                            continue;
                        }

                        try
                        {
                            var destInfo = new FileInfo(destination);
                            destSize = destInfo.Length;
                        }
                        catch (Exception ex)
                        {
                            hadWarnings = true;
                            this.Module.ActivityLog.SetWarning("Failed to file size for: " + destination, ex);
                            continue;
                        }

                        // Only byte counts are compared; content and timestamps are not checked.
                        if (sourceSize == destSize)
                        {
                            this.Module.ActivityLog.Add("Skipping file with same size: " + file);
                            needsDownload = false;
                        }
                    }

                    if (needsDownload)
                    {
                        var getObjectRequest = new GetObjectRequest
                        {
                            BucketName = this._bucket,
                            Key = key
                        };
                        // The response stream is disposed by the using block once it has been
                        // written to disk.
                        using (var response = this.S3Client.GetObjectAsync(getObjectRequest, token).Result)
                        {
                            var destDirectory = Path.GetDirectoryName(destination);
                            // The local folder tree is created on demand, which matters when
                            // subfolders are replicated.
                            if (!Directory.Exists(destDirectory))
                            {
                                Directory.CreateDirectory(destDirectory);
                            }
                            // Passing false for append means an existing local file is
                            // overwritten.
                            response.WriteResponseStreamToFileAsync(destination, false, token).GetAwaiter().GetResult();
                        }
                    }

                    // The source object is removed only after a completed download; files skipped
                    // for equal size stay in the bucket even when isMove is set.
                    if (needsDownload && isMove)
                    {
                        try
                        {
                            var deleteKey = key;
                            if (deleteKey.StartsWith(DELIMITER) && deleteKey.Length > 1)
                            {
                                deleteKey = deleteKey.Substring(1);
                            }
                            var deleteObjectRequest = new DeleteObjectRequest
                            {
                                BucketName = this._bucket,
                                Key = deleteKey
                            };
                            _ = this.S3Client.DeleteObjectAsync(deleteObjectRequest, token).Result;
                        }
                        catch (Exception e)
                        {
                            // A failed delete is only a warning, and the downloaded file is still
                            // counted as processed.
                            hadWarnings = true;
                            this.Module.ActivityLog.SetWarning("Failed to delete source file after download: " + file, e);
                        }
                    }

                    if (needsDownload)
                    {
                        // Returns local destination paths, and only for files actually downloaded.
                        processed.Add(destination);
                        this.Module.SetMessage("Downloaded file " + destination);
                    }

                    // Cancellation is checked after each file finishes, so the file in progress
                    // completes and the rest are left untouched.
                    if (token.IsCancellationRequested)
                    {
                        break;
                    }
                }
                catch (Exception ex)
                {
                    hadWarnings = true;
                    // Because of the blocking .Result calls the real cause is the inner exception;
                    // a missing key is logged without exception details.
                    if (ex.InnerException is NoSuchKeyException)
                    {
                        this.Module.ActivityLog.SetError("File does not exist: " + file, null, true);
                    }
                    else
                    {
                        this.Module.ActivityLog.SetError("Failed to download file: " + file, ex, true);
                    }
                }
            }
            return processed;
        }

        /// <summary>
        /// Deletes the specified files from the S3 bucket.
        /// </summary>
        /// <param name="filesToDelete"></param>
        /// <param name="token"></param>
        /// <param name="hadWarnings"></param>
        public List<string> DeleteFiles(List<string> filesToDelete, CancellationToken token, out bool hadWarnings)
        {
            // hadWarnings starts false and is set on any per-file failure, while the loop
            // continues with the next file.
            hadWarnings = false;
            var processed = new List<string>();
            foreach (var file in filesToDelete)
            {
                try
                {
                    // Checked before each request, so no delete is sent after cancellation.
                    if (token.IsCancellationRequested)
                    {
                        break;
                    }

                    // Convert to S3 style relative path
                    var key = file;
                    // Strips one leading slash, e.g. "/in/a.txt" becomes "in/a.txt"; a lone "/" is
                    // kept as is.
                    if (key.StartsWith(DELIMITER) && key.Length > 1)
                    {
                        key = key.Substring(1);
                    }

                    var request = new DeleteObjectRequest
                    {
                        BucketName = this._bucket,
                        Key = key
                    };
                    _ = this.S3Client.DeleteObjectAsync(request, token).Result;
                    this.Module.SetMessage("Deleted file: " + file);
                    // The input string is returned as given, not the normalised key.
                    processed.Add(file);
                }
                catch (Exception ex)
                {
                    hadWarnings = true;
                    if (ex.InnerException is NoSuchKeyException)
                    {
                        this.Module.ActivityLog.SetError("File does not exist: " + file, null, true);
                    }
                    else
                    {
                        this.Module.ActivityLog.SetError("Failed to delete file: " + file, ex, true);
                    }
                }
            }
            return processed;
        }

        /// <summary>
        /// Uploads the specified files from the local source folder to the S3 bucket.
        /// </summary>
        /// <param name="files"></param>
        /// <param name="inputFilesBasePath"></param>
        /// <param name="FileRootFolder"></param>
        /// <param name="ReplicateSubfolders"></param>
        /// <param name="IgnoreIfSameSize"></param>
        /// <param name="isMove"></param>
        /// <param name="hadWarnings"></param>
        /// <param name="token"></param>
        /// <returns></returns>
        public List<string> UploadFiles(List<string> files, string inputFilesBasePath, string FileRootFolder, bool ReplicateSubfolders, bool IgnoreIfSameSize, bool isMove, out bool hadWarnings, CancellationToken token)
        {
            hadWarnings = false;
            string basePath = string.Empty;

            var processed = new List<string>();

            // The target prefix is normalised to no leading and one trailing slash, e.g. "/out"
            // becomes "out/", while blank or "/" uploads to the bucket root.
            if (!string.IsNullOrWhiteSpace(FileRootFolder) && FileRootFolder.Trim() != DELIMITER)
            {
                basePath = FileRootFolder;
                if (basePath.StartsWith(DELIMITER))
                {
                    basePath = basePath.Substring(1);
                }
                if (!basePath.EndsWith(DELIMITER))
                {
                    basePath += DELIMITER;
                }
            }

            foreach (var file in files)
            {
                try
                {
                    // With replication the key keeps the path below inputFilesBasePath, e.g.
                    // "C:\in\sub\a.txt" with base "C:\in" gives "out/sub/a.txt"; the +1 skips the
                    // separator, so the base must be a prefix of the file path without a trailing
                    // separator. Otherwise only the file name is used.
                    var key = basePath + (ReplicateSubfolders ? file.Substring(inputFilesBasePath.Length + 1).Replace(Path.DirectorySeparatorChar, DELIMITER[0]) : Path.GetFileName(file));
                    var needsUpload = true;

                    // A 404 on the metadata lookup means the object is absent, so the upload goes
                    // ahead; any other failure, including an unreadable local file, logs a warning
                    // and skips the file.
                    if (IgnoreIfSameSize)
                    {
                        try
                        {
                            var objMetadata = this.S3Client.GetObjectMetadataAsync(this._bucket, key, token).Result;
                            var destSize = objMetadata.ContentLength; // bytes
                            var sourceInfo = new FileInfo(file);
                            var sourceSize = sourceInfo.Length;
                            if (sourceSize == destSize)
                            {
                                this.Module.ActivityLog.Add("Skipping file with same size: " + file);
                                needsUpload = false;
                            }
                        }
                        catch (AggregateException ae) when (ae.InnerException is AmazonS3Exception s3ex && s3ex.StatusCode == HttpStatusCode.NotFound)
                        {
                            // Let through
                        }
                        catch (Exception ex)
                        {
                            hadWarnings = true;
                            this.Module.ActivityLog.SetWarning("Failed to check existing file metadata for: " + file, ex);
                            continue;
                        }
                    }

                    if (needsUpload)
                    {
                        var putObjectRequest = new PutObjectRequest
                        {
                            BucketName = this._bucket,
                            FilePath = file,
                            Key = key
                        };
                        // The SDK reads the local file from FilePath; a failure here goes to the
                        // outer catch and the file is not added to processed.
                        _ = this.S3Client.PutObjectAsync(putObjectRequest, token).Result;
                    }

                    // The local file is deleted only after the put has completed; files skipped
                    // for equal size are kept locally.
                    if (needsUpload && isMove)
                    {
                        try
                        {
                            File.Delete(file);
                        }
                        catch (Exception e)
                        {
                            hadWarnings = true;
                            this.Module.ActivityLog.SetWarning("Failed to delete source file after upload: " + file, e);
                        }
                    }

                    // Unlike DownloadFiles, the key is recorded for skipped files too, and it is
                    // recorded before the cancellation check, so the last file before a stop is
                    // listed but gets no "Uploaded" message.
                    processed.Add(key);
                    if (token.IsCancellationRequested)
                    {
                        break;
                    }

                    if (needsUpload)
                    {
                        this.Module.SetMessage("Uploaded file " + key);
                    }
                }
                catch (Exception ex)
                {
                    // Any failure for one file is logged as an error and the loop moves to the
                    // next file.
                    hadWarnings = true;
                    this.Module.ActivityLog.SetError("Failed to upload file: " + file, ex, true);
                }
            }
            return processed;
        }

        /// <summary>
        /// A region parsed from the bucket name takes priority; the configured region is only the
        /// fallback.
        /// </summary>
        private IAmazonS3 GetS3Client()
        {
            var regionEndpoint = GetRegionEndpointFromName(this._bucket);
            if (regionEndpoint == null)
            {
                // Fallback to specified region for general purpose buckets
                if (string.IsNullOrEmpty(this._region))
                {
                    // Only null or empty is rejected here; a whitespace region reaches the parser
                    // and ends in the invalid-region exception below.
                    throw new Exception("\"Region\" must be specified in the connection string for general purpose buckets.");
                }
                // The "--" prefix lets the same parser read the configured region, so it must be
                // written without hyphens, e.g. "use1" or "useast1"; "eu-west-1" yields "eu",
                // which matches no case.
                regionEndpoint = GetRegionEndpointFromName("--" + (this._region ?? string.Empty));
                if (regionEndpoint == null)
                {
                    throw new Exception("Invalid Region (" + this._region + ") specified.");
                }
            }

            // Credentials are passed explicitly, so no other credential source is consulted.
            return new AmazonS3Client(this._accessKey, this._secretKey, regionEndpoint);
        }

        /// <summary>
        /// Returns whether path resolves to a location inside folder after ".." and relative parts
        /// are expanded; an empty folder means the current directory.
        /// </summary>
        private static bool IsInsideFolder(string folder, string path)
        {
            var baseFull = Path.GetFullPath(string.IsNullOrEmpty(folder) ? "." : folder);
            // The trailing separator keeps "C:\data2\x" from counting as inside "C:\data".
            if (!baseFull.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                baseFull += Path.DirectorySeparatorChar;
            }
            var full = Path.GetFullPath(path);
            // Case-insensitive prefix comparison of the resolved paths.
            return full.StartsWith(baseFull, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Matches only the file name of path against a wildcard spec: Regex.Escape turns "*" into
        /// "\*" and "?" into "\?", which are then replaced, so "*.csv" becomes ^.*\.csv$ and is
        /// tested case-insensitively.
        /// </summary>
        private bool PathMatchSpec(string path, string spec)
        {
            // Extract just filename
            string filename = Path.GetFileName(path);
            // Convert file wildcard pattern to regex
            string pattern = "^" + Regex.Escape(spec)
                .Replace("\\*", ".*")
                .Replace("\\?", ".") + "$";
            // Perform case-insensitive match
            return Regex.IsMatch(filename, pattern, RegexOptions.IgnoreCase);
        }

        /// <summary>
        /// Reads the text between the first and second "--" and uses its part before the first "-",
        /// e.g. "data--aps1-az4--x-s3" gives "aps1" and so APSoutheast1.
        /// </summary>
        private RegionEndpoint GetRegionEndpointFromName(string fromName)
        {
            if (string.IsNullOrEmpty(fromName)) return null;

            try
            {
                // Split by "--" and take the second piece
                string[] bucketParts = fromName.Split(new[] { "--" }, StringSplitOptions.None);
                // Names without "--" yield null, which makes GetS3Client fall back to the
                // configured region.
                if (bucketParts.Length < 2) return null;

                // Second part contains region info (e.g., "aps1-az4")
                string regionInfo = bucketParts[1];

                // Now split that by "-" and take the first part
                string[] regionParts = regionInfo.Split('-');
                string azPrefix = regionParts[0];

                // Accepts the full name without hyphens or the short form listed with it; the
                // comparison is lower-cased, so case does not matter.
                switch (azPrefix.ToLower())
                {
                    case "useast1":
                    case "use1":
                        return RegionEndpoint.USEast1;

                    case "useast2":
                    case "use2":
                        return RegionEndpoint.USEast2;

                    case "uswest1":
                    case "usw1":
                        return RegionEndpoint.USWest1;

                    case "uswest2":
                    case "usw2":
                        return RegionEndpoint.USWest2;

                    case "apsoutheast1":
                    case "aps1":
                        return RegionEndpoint.APSoutheast1;

                    case "apsoutheast2":
                    case "aps2":
                        return RegionEndpoint.APSoutheast2;

                    case "apnortheast1":
                    case "apn1":
                        return RegionEndpoint.APNortheast1;

                    case "apnortheast2":
                    case "apn2":
                        return RegionEndpoint.APNortheast2;

                    case "apsouth1":
                    case "aps3":
                        return RegionEndpoint.APSouth1;

                    case "cacentral1":
                    case "ca1":
                        return RegionEndpoint.CACentral1;

                    case "eucentral1":
                    case "euc1":
                        return RegionEndpoint.EUCentral1;

                    case "euwest1":
                    case "euw1":
                        return RegionEndpoint.EUWest1;

                    case "euwest2":
                    case "euw2":
                        return RegionEndpoint.EUWest2;

                    case "euwest3":
                    case "euw3":
                        return RegionEndpoint.EUWest3;

                    case "saeast1":
                    case "sa1":
                        return RegionEndpoint.SAEast1;

                    // Any prefix not listed yields null, which GetS3Client treats as unresolved.
                    default:
                        return null;
                }
            }
            catch
            {
                // Any parsing exception is turned into null rather than propagated.
                return null;
            }
        }
    }
}
