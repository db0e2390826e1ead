/*
 * Runs two modules whose work goes through Windows API calls. The first is Merge with an
 * ADConnection parameter, which writes the output as another user. The second is the VPN module,
 * which connects and disconnects phonebook entries. Each test works in its own temp folder and
 * uses Shell to run system commands for permissions and file ownership. The tests check report
 * messages, outputs and log titles.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using OBREZA.JobServer.Abstract;
using OBREZA.JobServer.Plugin;
using PdfSharp.Pdf;
using Xunit;

namespace OBREZA.JobServer.Modules.Tests
{
    /// <summary>
    /// The jobs that reach Windows DLLs, run through the stand-ins of stubs/native: a module's AD connection
    /// (advapi32 LogonUser, kernel32 CloseHandle) and the VPN module (rasapi32). Impersonation needs root.
    /// </summary>
    public class WindowsStandInTests : IDisposable
    {
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "standins-" + Guid.NewGuid().ToString("N"));

        public WindowsStandInTests() => Directory.CreateDirectory(_dir);

        public void Dispose() => Directory.Delete(_dir, true);

        /// <summary>
        /// Runs a command without a shell and returns its trimmed standard output. Reading to the
        /// end before WaitForExit keeps a full pipe from blocking the child.
        /// </summary>
        private static string Shell(string command, string arguments)
        {
            using (var p = Process.Start(new ProcessStartInfo(command, arguments) { UseShellExecute = false, RedirectStandardOutput = true }))
            {
                string output = p.StandardOutput.ReadToEnd().Trim();
                p.WaitForExit();
                return output;
            }
        }

        [Fact]
        public void MergeWithAnADConnectionRunsAsThatLocalUser()
        {
            string source = Path.Combine(_dir, "a.pdf"), outFolder = Path.Combine(_dir, "out");
            using (var doc = new PdfDocument())
            {
                doc.AddPage();
                doc.Save(source);
            }
            Directory.CreateDirectory(outFolder);
            // The output folder is opened to all users so the other user can write the merged file
            // there.
            Shell("chmod", "777 " + outFolder);

            // The domain "." shows in the log as .\nobody. stat then reports the merged file's
            // owner as nobody, showing that the write ran as that user.
            var report = PdfTests.Run("Merge", "FileSource=" + source, "DestinationFilename=" + Path.Combine(outFolder, "m.pdf"),
                "ADConnection=Domain=.;UserName=nobody;Password=any");
            Assert.Equal("1 source file(s), 1 merged", report.Result.Message);
            Assert.Contains(report.Log, e => e.Title == @"Using ADConnection with username:.\nobody");
            Assert.Equal("nobody", Shell("stat", "-c %U " + Path.Combine(outFolder, "m.pdf")));

            // An ADConnection with no domain or password makes the step fail, and the target file
            // is not created.
            report = PdfTests.Run("Merge", "FileSource=" + source, "DestinationFilename=" + Path.Combine(_dir, "m.pdf"),
                "ADConnection=UserName=nobody");
            Assert.Equal(ExecutionOutcome.Failed, report.Result.Outcome);
            Assert.False(File.Exists(Path.Combine(_dir, "m.pdf")));

            // An unknown user fails at impersonation, and the last log entry carries the error.
            report = PdfTests.Run("Merge", "FileSource=" + source, "DestinationFilename=" + Path.Combine(outFolder, "n.pdf"),
                "ADConnection=UserName=no-such-user;Password=any");
            Assert.Equal("Step failed; an error occurred.", report.Result.Message);
            Assert.StartsWith("Error impersonating user: ", report.Log.Last().Title);
        }

        [Fact]
        public void VpnConnectsAndDisconnectsPhonebookEntries()
        {
            string phonebook = Path.Combine(_dir, "phonebook.pbk");
            File.WriteAllText(phonebook, "[Office VPN]\nPhoneNumber=vpn.example.test\nUserName=user\n");
            // A phonebook file with one entry, found by the dialing calls through RAS_PHONEBOOK.
            Environment.SetEnvironmentVariable("RAS_PHONEBOOK", phonebook);

            // With no Action given, the module connects. The next run disconnects the same entry,
            // and both runs log the dialer state.
            var report = PdfTests.Run("VPN", "VpnName=Office VPN");
            Assert.Equal("VPN Connected successfully.", report.Result.Message);
            Assert.Contains(report.Log, e => e.Title == "Dialer state: Connected");

            report = PdfTests.Run("VPN", "VpnName=Office VPN", "Action=Disconnect");
            Assert.Equal("VPN Disconnected successfully.", report.Result.Message);
            Assert.Contains(report.Log, e => e.Title == "Dialer state: Disconnected");

            // A name absent from the phonebook fails, and the ErrorMessage output names the entry.
            report = PdfTests.Run("VPN", "VpnName=Home VPN");
            Assert.Equal(ExecutionOutcome.Fail, report.Result.Outcome);
            Assert.Equal("An error occurred while trying to Connect to VPN connection \"Home VPN\"", report.Outputs["ErrorMessage"]);
        }
    }
}
