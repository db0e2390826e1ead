/*
 * Runs the Merge and PasswordMaintenance PDF modules end to end on real files in a temp folder
 * that belongs to one test. Each test builds PDFs with PdfSharp through Pdf and runs a module
 * through Run, which resolves the module by name and passes every parameter as text. It then
 * checks the report's outcome, message, log and outputs, and reopens the written files with
 * PageCount. The constructor creates the folder with an in subfolder that the wildcard sources
 * point at. Dispose deletes the whole tree, so each test starts with an empty folder.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.Json;
using OBREZA.JobServer.Abstract;
using OBREZA.JobServer.Plugin;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;
using Xunit;

namespace OBREZA.JobServer.Modules.Tests
{
    /// <summary>
    /// The PDF modules, run as the host runs them: found by name among the module assemblies, parameters set
    /// from text, OnRun called through ModuleRunner.
    /// </summary>
    public class PdfTests : IDisposable
    {
        /// <summary>
        /// The GUID is new for each instance, and xUnit builds one instance per test, so tests do
        /// not see each other's files.
        /// </summary>
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "pdfmodules-" + Guid.NewGuid().ToString("N"));

        public PdfTests() => Directory.CreateDirectory(Path.Combine(_dir, "in"));

        public void Dispose() => Directory.Delete(_dir, true);

        /// <summary>
        /// Saves a PDF of empty pages. Setting UserPassword encrypts the file on save, so later
        /// reads need that password.
        /// </summary>
        private string Pdf(string name, int pages, string userPassword = null)
        {
            string path = Path.Combine(_dir, name);
            using (var doc = new PdfDocument())
            {
                for (int i = 0; i < pages; i++)
                    doc.AddPage();
                if (userPassword != null)
                    doc.SecuritySettings.UserPassword = userPassword;
                doc.Save(path);
            }
            return path;
        }

        /// <summary>
        /// Runs the module with parameters given as "Name=value"; a name given more than once gets its values as lines.
        /// </summary>
        internal static ModuleRunReport Run(string module, params string[] parameters)
        {
            var runner = new ModuleRunner(ModuleHost.Find(module));
            // Each pair is split at the first '=' only, so values that contain '=' (connection
            // strings) stay whole. Grouping by name joins repeated names with newlines. Example:
            // "FileSource=x" and "FileSource=y" become one FileSource value, "x" and "y" on two
            // lines.
            foreach (var group in parameters.Select(p => p.Split(new[] { '=' }, 2)).GroupBy(p => p[0]))
                runner.SetParameter(group.Key, string.Join("\n", group.Select(p => p[1])));
            return runner.Run();
        }

        private static int PageCount(string path, string password = null)
        {
            // Import mode reads pages only. Opening an encrypted file without its password throws
            // PdfReaderException, which the password test expects.
            using (var doc = password == null ? PdfReader.Open(path, PdfDocumentOpenMode.Import) : PdfReader.Open(path, password, PdfDocumentOpenMode.Import))
                return doc.PageCount;
        }

        [Fact]
        public void MergeJoinsListedAndWildcardFilesAndListsThem()
        {
            string listed = Pdf("listed.pdf", 1);
            string a = Pdf("in/a.pdf", 2);
            string locked = Pdf("in/locked.pdf", 3, "secret");
            string output = Path.Combine(_dir, "out.pdf");
            // Two source lines: one explicit file, and a wildcard over in that matches a.pdf and
            // locked.pdf, so three files in all.
            string source = listed + "\n" + Path.Combine(_dir, "in", "*.pdf");

            var report = Run("Merge", "FileSource=" + source, "DestinationFilename=" + output);
            // Without OpenPassword the encrypted file is counted but not merged and is logged as
            // an error, so the output holds 1+2 = 3 pages.
            Assert.Equal("3 source file(s), 2 merged", report.Result.Message);
            Assert.Contains(report.Log, e => e.Level == OBREZA.JobServer.Model.LogEntryLevel.Error && e.Title == $"Unable to process file: \"{locked}\"");
            Assert.Equal(3, PageCount(output));

            // With the password all three files merge: 1+2+3 = 6 pages.
            report = Run("Merge", "FileSource=" + source, "DestinationFilename=" + output, "OpenPassword=secret");
            Assert.Equal(ExecutionOutcome.Success, report.Result.Outcome);
            Assert.Equal("3 source file(s), 3 merged", report.Result.Message);
            Assert.Equal(6, PageCount(output));
            // FileList holds one JSON object per line, each with a Files array. Flattening them
            // gives the merged paths in source order: the listed file first, then a before locked
            // from the wildcard.
            var merged = report.Outputs["FileList"].Split('\n').SelectMany(l => JsonDocument.Parse(l).RootElement.GetProperty("Files").EnumerateArray().Select(f => f.GetString()));
            Assert.Equal(new[] { listed, a, locked }, merged);
        }

        [Fact]
        public void MergeWithNoFilesSucceedsAndWritesNothing()
        {
            string output = Path.Combine(_dir, "out.pdf");
            // in is empty, so the wildcard matches nothing. The step still succeeds, FileList is
            // an empty string and no output file is created.
            var report = Run("Merge", "FileSource=" + Path.Combine(_dir, "in", "*.pdf"), "DestinationFilename=" + output);
            Assert.Equal(ExecutionOutcome.Success, report.Result.Outcome);
            Assert.Equal("Step has no files to process.", report.Result.Message);
            Assert.Equal("", report.Outputs["FileList"]);
            Assert.False(File.Exists(output));
        }

        [Fact]
        public void StopDuringMergeSavesNothing()
        {
            Pdf("in/a.pdf", 1);
            string output = Path.Combine(_dir, "out.pdf");
            var runner = new ModuleRunner(ModuleHost.Find("Merge"));
            runner.SetParameter("FileSource", Path.Combine(_dir, "in", "*.pdf"));
            runner.SetParameter("DestinationFilename", output);
            // Stop is called on the first log entry, so the run is stopped while merging. It ends
            // as PartialSuccess and the partial merge is not saved.
            runner.Module.ActivityLog.EntryAdded += e => runner.Stop();

            var report = runner.Run();
            Assert.Equal(ExecutionOutcome.PartialSuccess, report.Result.Outcome);
            Assert.Equal("Stopped at user request.", report.Result.Message);
            Assert.False(File.Exists(output));
        }

        [Fact]
        public void PasswordMaintenanceSetsThenClearsThePasswords()
        {
            string file = Pdf("doc.pdf", 2);

            // Setting both passwords rewrites the file in place. It can no longer be opened
            // without a password, and with the user password it still shows both pages.
            var report = Run("PasswordMaintenance", "FileSource=" + file, "NewUserPassword=user1", "NewOwnerPassword=owner1");
            Assert.Equal("1 source file(s), 1 changed", report.Result.Message);
            Assert.Throws<PdfReaderException>(() => PageCount(file));
            Assert.Equal(2, PageCount(file, "user1"));
            Assert.Contains(file, report.Outputs["FileList"]);

            // With the owner password given as OpenPassword and no new passwords, the file ends up
            // readable without any password.
            report = Run("PasswordMaintenance", "FileSource=" + file, "OpenPassword=owner1");
            Assert.Equal(ExecutionOutcome.Success, report.Result.Outcome);
            Assert.Equal(2, PageCount(file));
        }

        [Fact]
        public void PasswordMaintenanceWithoutAnyPasswordFails()
        {
            // Having no password parameter at all fails validation, with one log entry that names
            // the rule.
            var report = Run("PasswordMaintenance", "FileSource=" + Pdf("doc.pdf", 1));
            Assert.Equal(ExecutionOutcome.Fail, report.Result.Outcome);
            Assert.Equal("One or more parameters are incorrect.", report.Result.Message);
            Assert.Equal("At least one of the parameters for password is required.", report.Log.Single().Title);
        }
    }
}
