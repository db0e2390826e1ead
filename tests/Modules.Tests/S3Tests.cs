/*
 * Runs the S3 modules (copy or move to and from S3, delete, find) against a local moto S3 server.
 * MotoServer is a collection fixture that is started once for the S3 collection. It picks a free
 * port, waits until that port accepts connections, points the modules at it through an environment
 * variable, and gives the tests their own S3 client. Each S3Tests instance creates a new bucket
 * and temp folder and seeds objects and files with Put and Local. It then runs a module through
 * PdfTests.Run and checks the report against the bucket contents, read back with Keys and Size.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Amazon;
using Amazon.S3;
using Amazon.S3.Model;
using OBREZA.JobServer.Abstract;
using OBREZA.JobServer.Plugin;
using Xunit;

namespace OBREZA.JobServer.Modules.Tests
{
    /// <summary>
    /// moto's S3 server on a free 127.0.0.1 port for the S3 tests; the modules reach it through AWS_ENDPOINT_URL_S3.
    /// </summary>
    public sealed class MotoServer : IDisposable
    {
        private readonly Process _process;

        public MotoServer()
        {
            // Binding to port 0 lets the OS choose a free port. The port is read, then released
            // for the server to take.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();

            _process = Process.Start(new ProcessStartInfo("moto_server", $"-H 127.0.0.1 -p {port}")
            {
                UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true
            });
            // Output and error are redirected and read asynchronously with empty handlers. The
            // server's logging is drained rather than shown, and the child cannot stall on a full
            // pipe.
            _process.OutputDataReceived += (s, e) => { };
            _process.ErrorDataReceived += (s, e) => { };
            _process.BeginOutputReadLine();
            _process.BeginErrorReadLine();
            // Polls the port every 200 ms. The catch filter lets the SocketException escape once i
            // reaches 150 (about 30 seconds) or the server process has exited. A server that never
            // starts therefore fails the fixture instead of looping forever.
            for (int i = 0; ; i++)
            {
                try
                {
                    using (new TcpClient("127.0.0.1", port))
                        break;
                }
                catch (SocketException) when (i < 150 && !_process.HasExited)
                {
                    Thread.Sleep(200);
                }
            }
            // The variable is set for the whole process, so S3 clients that the modules create
            // afterwards send their requests to the local server.
            Environment.SetEnvironmentVariable("AWS_ENDPOINT_URL_S3", $"http://127.0.0.1:{port}");
            Client = new AmazonS3Client("test", "test", RegionEndpoint.USEast1);
        }

        public AmazonS3Client Client { get; }

        /// <summary>
        /// Kills the server only if it is still running, then waits for it to exit.
        /// </summary>
        public void Dispose()
        {
            Client.Dispose();
            if (!_process.HasExited)
                _process.Kill();
            _process.WaitForExit();
        }
    }

    /// <summary>
    /// ICollectionFixture makes xUnit build one MotoServer for every class marked Collection("S3")
    /// and dispose it after the last test. Tests in one collection also run one after another.
    /// </summary>
    [CollectionDefinition("S3")]
    public class S3Collection : ICollectionFixture<MotoServer>
    {
    }

    [Collection("S3")]
    public class S3Tests : IDisposable
    {
        /// <summary>
        /// Passed as a single parameter. Run splits at the first '=', so the name is Connection and
        /// the rest, with its own '=' signs, is the value.
        /// </summary>
        private const string Connection = "Connection=AccessKey=test;SecretKey=test;Region=useast1";
        private readonly MotoServer _s3;
        /// <summary>
        /// Each test gets its own bucket, so Keys sees only objects that this test wrote.
        /// </summary>
        private readonly string _bucket = "bucket-" + Guid.NewGuid().ToString("N");
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "s3modules-" + Guid.NewGuid().ToString("N"));

        public S3Tests(MotoServer s3)
        {
            _s3 = s3;
            // The async SDK calls are waited on, so the bucket exists before the test body runs.
            _s3.Client.PutBucketAsync(_bucket).Wait();
            Directory.CreateDirectory(_dir);
        }

        public void Dispose() => Directory.Delete(_dir, true);

        private void Put(params string[] keys)
        {
            foreach (var key in keys)
                _s3.Client.PutObjectAsync(new PutObjectRequest { BucketName = _bucket, Key = key, ContentBody = "body of " + key }).Wait();
        }

        /// <summary>
        /// S3 lists keys in ascending order, which the ordered expected arrays rely on. A null
        /// S3Objects is treated as an empty bucket.
        /// </summary>
        private List<string> Keys() =>
            _s3.Client.ListObjectsV2Async(new ListObjectsV2Request { BucketName = _bucket }).Result.S3Objects?.Select(o => o.Key).ToList() ?? new List<string>();

        private long Size(string key) => _s3.Client.GetObjectMetadataAsync(_bucket, key).Result.ContentLength;

        /// <summary>
        /// Writes a text file under the test folder, creating its parent folders first, and returns
        /// the full path.
        /// </summary>
        private string Local(string name, string text)
        {
            string path = Path.Combine(_dir, name);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text);
            return path;
        }

        [Fact]
        public void CopyToS3ReplicatesThenMoveSkipsFilesOfTheSameSize()
        {
            string a = Local("src/a.txt", "aaa"), b = Local("src/b.txt", "bbb");
            Local("src/sub/c.txt", "ccc");
            // This wildcard covers src only. c.txt in sub is added as a second FileSource line in
            // the first run.
            string lines = "FileSource=" + Path.Combine(_dir, "src", "*.txt");

            // With ReplicateSubfolders, each file keeps its path relative to the sources' common
            // base, src, under the root folder. sub/c.txt therefore becomes up/sub/c.txt.
            var report = PdfTests.Run("FileCopyMoveToS3", Connection, "Bucket=" + _bucket, lines, "FileSource=" + Path.Combine(_dir, "src", "sub", "*.txt"),
                "FileRootFolder=/up", "ReplicateSubfolders=True");
            Assert.Equal("Uploaded 3 files to remote.", report.Result.Message);
            Assert.Equal(new[] { "up/a.txt", "up/b.txt", "up/sub/c.txt" }, Keys());

            // b grows from 3 to 4 bytes while a stays at 3, so IgnoreIfSameSize uploads only b.
            // Move deletes the uploaded b locally and leaves the skipped a. This run gives the
            // root folder without a leading slash and reaches the same keys.
            File.WriteAllText(b, "bbbb");
            report = PdfTests.Run("FileCopyMoveToS3", Connection, "Bucket=" + _bucket, lines, "FileRootFolder=up", "IgnoreIfSameSize=True", "Action=Move");
            Assert.Equal(ExecutionOutcome.Success, report.Result.Outcome);
            Assert.Contains(report.Log, e => e.Title == "Skipping file with same size: " + a);
            Assert.True(File.Exists(a));
            Assert.False(File.Exists(b));
            Assert.Equal(4, Size("up/b.txt"));
        }

        [Fact]
        public void CopyFromS3ReplicatesThenMoveSkipsFilesOfTheSameSize()
        {
            Put("in/a.txt", "in/b.txt", "in/sub/c.txt");
            string dest = Path.Combine(_dir, "dest");

            var report = PdfTests.Run("FileCopyMoveFromS3", Connection, "Bucket=" + _bucket, "FileSource=in/*.txt", "FileSource=in/sub/c.txt",
                "DestinationFolder=" + dest, "ReplicateSubfolders=True");
            Assert.Equal("Downloaded 3 files from remote.", report.Result.Message);
            Assert.Equal("body of in/sub/c.txt", File.ReadAllText(Path.Combine(dest, "in", "sub", "c.txt")));
            Assert.Contains(Path.Combine(dest, "in", "a.txt"), report.Outputs["FileList"]);

            string flat = Path.Combine(_dir, "flat");
            // a.txt already exists here with the same body as in/a.txt, so only b differs in size.
            // Without ReplicateSubfolders it lands directly in flat. Move removes in/b.txt from
            // the bucket, while the skipped in/a.txt and the unmatched in/sub/c.txt stay.
            Local("flat/a.txt", "body of in/a.txt");
            report = PdfTests.Run("FileCopyMoveFromS3", Connection, "Bucket=" + _bucket, "FileSource=in/*.txt", "DestinationFolder=" + flat,
                "IgnoreIfSameSize=True", "Action=Move");
            Assert.Equal("Moved 1 files from remote.", report.Result.Message);
            Assert.Equal("body of in/b.txt", File.ReadAllText(Path.Combine(flat, "b.txt")));
            Assert.Equal(new[] { "in/a.txt", "in/sub/c.txt" }, Keys());
        }

        [Fact]
        public void DeleteRemovesTheListedObjects()
        {
            Put("x/1.txt", "x/2.txt", "keep.txt");
            // The key given with a leading slash names the same object as without it, so both
            // listed objects are deleted and keep.txt is left.
            var report = PdfTests.Run("DeleteFilesFromS3", Connection, "Bucket=" + _bucket, "FileSource=x/1.txt", "FileSource=/x/2.txt");
            Assert.Equal(ExecutionOutcome.Success, report.Result.Outcome);
            Assert.Equal("Deleted 2 files on remote.", report.Result.Message);
            Assert.Equal(new[] { "keep.txt" }, Keys());
        }

        [Fact]
        public void FindFiltersByFolderPatternAndRegex()
        {
            Put("in/a.csv", "in/b.txt", "in/sub/c.csv", "other/d.csv");
            // Adds the filters to a fixed connection, bucket and SearchFolder=in, checks for
            // success, and returns FileList.
            string Found(params string[] filters)
            {
                var report = PdfTests.Run("FindFilesFromS3", new[] { Connection, "Bucket=" + _bucket, "SearchFolder=in" }.Concat(filters).ToArray());
                Assert.Equal(ExecutionOutcome.Success, report.Result.Outcome);
                return report.Outputs["FileList"];
            }

            // With no filters, only the direct children of in are found, of either extension.
            Assert.Contains("\"Files\":[\"in/a.csv\",\"in/b.txt\"]", Found());
            string csv = Found("IncludeSubfolders=True", "FilenamePattern=*.csv");
            Assert.Contains("in/a.csv", csv);
            Assert.Contains("in/sub/c.csv", csv);
            Assert.DoesNotContain("d.csv", csv);
            // csv has two lines: the first holds in/a.csv and the second in/sub/c.csv.
            // IncludeRegex "SUB/" matches in/sub/c.csv without regard to case, giving exactly the
            // second line. ExcludeRegex drops c.csv, leaving the first line.
            Assert.Equal(csv.Split('\n')[1], Found("IncludeSubfolders=True", "IncludeRegex=SUB/"));
            Assert.Equal(csv.Split('\n')[0], Found("IncludeSubfolders=True", "FilenamePattern=*.csv", "ExcludeRegex=/sub/"));
        }

        [Fact]
        public void FindWithNoFilesDoesWhatNoFilesFoundOutcomeSays()
        {
            // Each NoFilesFoundOutcome choice is checked for its outcome and StopJob flag. The
            // folder "none" holds nothing, so NumberOfFilesFound is "0" every time.
            foreach (var (choice, outcome, stopJob) in new[] { ("ContinueJob", ExecutionOutcome.Success, false),
                ("StopJobWithFailure", ExecutionOutcome.Failure, true), ("StopJobWithSuccess", ExecutionOutcome.Success, true) })
            {
                var report = PdfTests.Run("FindFilesFromS3", Connection, "Bucket=" + _bucket, "SearchFolder=none", "NoFilesFoundOutcome=" + choice);
                Assert.Equal(outcome, report.Result.Outcome);
                Assert.Equal(stopJob, report.Result.StopJob);
                Assert.Equal("0", report.Outputs["NumberOfFilesFound"]);
            }
        }

        [Fact]
        public void BadParametersAndAMissingBucketFail()
        {
            // Each case breaks one parameter: an empty connection, no access key, no secret key,
            // or an empty bucket. Each yields one log entry ending in the matching message.
            foreach (var (connection, bucket, error) in new[] {
                ("Connection=", _bucket, "must be a valid AWS S3 connection string."),
                ("Connection=SecretKey=test", _bucket, "must contain a valid AWS S3 access key."),
                ("Connection=AccessKey=test", _bucket, "must contain a valid AWS S3 secret key."),
                (Connection, "", "must contain a valid AWS S3 bucket.") })
            {
                var report = PdfTests.Run("FindFilesFromS3", connection, "Bucket=" + bucket);
                Assert.Equal("One or more parameters are incorrect.", report.Result.Message);
                Assert.EndsWith(error, report.Log.Single().Text);
            }

            // A bucket that was never created passes validation but fails at run time, and the S3
            // error text is in the only log entry.
            var missing = PdfTests.Run("FindFilesFromS3", Connection, "Bucket=no-such-bucket");
            Assert.Equal(ExecutionOutcome.Failure, missing.Result.Outcome);
            Assert.Equal("Step failed; an error occurred.", missing.Result.Message);
            Assert.Contains("The specified bucket does not exist", missing.Log.Single().Text);
        }
    }
}
