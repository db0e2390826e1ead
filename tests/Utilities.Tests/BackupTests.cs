/*
 * Tests the JSBackup console tool by running it under Mono inside script, typing keys into its
 * prompts and checking its printed output and the files it leaves. Each test gets a temp folder
 * with a db subfolder that holds two small database files. Run builds one shell command that sets
 * the terminal size and passes every argument quoted. It then sends the keys and returns the whole
 * output. The tests cover backup then restore, the default backup file name, a wrong password, and
 * argument checking.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using Xunit;

namespace OBREZA.JobServer.Util.Backup.Tests
{
    /// <summary>
    /// Runs JSBackup.exe under Mono on a pseudo-terminal (script), since it reads keys with Console.ReadKey.
    /// </summary>
    public class BackupTests : IDisposable
    {
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "jsbackup-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// The folder passed to the tool with -db.
        /// </summary>
        private string Db => Path.Combine(_dir, "db");

        public BackupTests()
        {
            Directory.CreateDirectory(Db);
            File.WriteAllText(Path.Combine(Db, "JobServer.db"), "jobs");
            File.WriteAllText(Path.Combine(Db, "JobServer-Logs.db"), "logs");
        }

        public void Dispose() => Directory.Delete(_dir, true);

        /// <summary>
        /// Single-quotes a string for the shell, replacing each embedded quote with close-quote,
        /// escaped quote, reopen. Example: it's becomes 'it'\''s'.
        /// </summary>
        private static string Quote(string s) => "'" + s.Replace("'", "'\\''") + "'";

        private string Run(string keys, params string[] args)
        {
            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "JSBackup.exe");
            string command = "stty cols 120 rows 40; mono " + Quote(exe) + " " + string.Join(" ", args.Select(Quote));
            // script -q hides its own messages, -e returns the child's exit code, -c runs the
            // command, and the typescript goes to /dev/null. The tool then reads the keys sent on
            // standard input from a terminal.
            var psi = new ProcessStartInfo("script", "-qec " + Quote(command) + " /dev/null")
            {
                UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true, WorkingDirectory = _dir
            };
            using (var p = Process.Start(psi))
            {
                // All keys are written up front. Each \r acts as Enter for the tool's key reading.
                p.StandardInput.Write(keys);
                p.StandardInput.Flush();
                string output = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                return output;
            }
        }

        [Fact]
        public void BackupThenRestoreBringsBackTheDatabasesAndKeepsTheOldOnes()
        {
            string file = Path.Combine(_dir, "a.jbkp");
            // The keys answer the prompts in order: "short" is refused for length, secretpass1 and
            // secretpass2 do not match, secretpass1 twice is accepted, and Y confirms.
            string output = Run("short\rsecretpass1\rsecretpass2\rsecretpass1\rsecretpass1\rY", "--backup", "-db", Db, "-b", file);
            Assert.Contains("Password must be at least 10 characters long.", output);
            Assert.Contains("Passwords do not match.", output);
            Assert.Contains("Backup created: " + file, output);
            // Ordinal order makes the check independent of zip order. '-' (0x2D) sorts before '.'
            // (0x2E), and capitals sort before lowercase, hence this sequence.
            using (var zip = ZipFile.OpenRead(file))
                Assert.Equal(new[] { "JobServer-Logs.db", "JobServer.db", "backup.manifest", "encryption.key" },
                    zip.Entries.Select(e => e.FullName).OrderBy(n => n, StringComparer.Ordinal));

            // An existing backup file is refused, and --force overwrites it. -p supplies the
            // password, so only the Y confirmation is read.
            Assert.Contains("already exists", Run("Y", "--backup", "-db", Db, "-b", file, "-p", "secretpass1"));
            Assert.Contains("Backup created", Run("Y", "--backup", "-db", Db, "-b", file, "-p", "secretpass1", "--force"));

            // The database is changed so the restore shows: afterwards it holds "jobs" again, and
            // the changed copy is kept under a .old_ name.
            File.WriteAllText(Path.Combine(Db, "JobServer.db"), "changed");
            output = Run("secretpass1\rY", "--restore", "-db", Db, "-b", file);
            Assert.Contains("RSA key imported.", output);
            Assert.Equal("jobs", File.ReadAllText(Path.Combine(Db, "JobServer.db")));
            string old = Directory.GetFiles(Db, "JobServer.db.old_*").Single();
            Assert.Equal("changed", File.ReadAllText(old));
        }

        [Fact]
        public void DefaultBackupFileGoesToTheCurrentFolder()
        {
            // Without -b, a JSBackup- file is created in the working directory, which Run sets to
            // _dir.
            Assert.Contains("Backup created: " + Path.Combine(_dir, "JSBackup-"), Run("Y", "--backup", "-db", Db, "-p", "secretpass1"));
            Assert.Single(Directory.GetFiles(_dir, "JSBackup-*.jbkp"));
        }

        [Fact]
        public void WrongPasswordChangesNothing()
        {
            string file = Path.Combine(_dir, "a.jbkp");
            Run("Y", "--backup", "-db", Db, "-b", file, "-p", "secretpass1");
            File.WriteAllText(Path.Combine(Db, "JobServer.db"), "changed");
            // The wrong password is 11 characters long, so only decryption rejects it. The
            // database keeps its changed content, and db still holds just its 2 files.
            Assert.Contains("Invalid backup password. Decryption failed.", Run("Y", "--restore", "-db", Db, "-b", file, "-p", "wrongpass11"));
            Assert.Equal("changed", File.ReadAllText(Path.Combine(Db, "JobServer.db")));
            Assert.Equal(2, Directory.GetFiles(Db).Length);
        }

        [Theory]
        [InlineData("Usage: JSBackup")]
        [InlineData("Invalid argument: --bogus", "--bogus")]
        [InlineData("Usage: JSBackup", "--backup", "--restore")]
        [InlineData("Usage: JSBackup", "-db", "/tmp")]
        [InlineData("The specified database path does not exist: /no/such/folder", "--backup", "-db", "/no/such/folder", "-p", "secretpass1")]
        [InlineData("The specified backup file is not valid: out.jbkp", "--backup", "-db", "{db}", "-b", "out.jbkp", "-p", "secretpass1")]
        [InlineData("The specified backup file does not exist", "--restore", "-db", "{db}", "-b", "/no/such.jbkp", "-p", "secretpass1")]
        [InlineData("Operation cancelled by user.", "--backup", "-db", "{db}", "-b", "{dir}/x.jbkp", "-p", "secretpass1")]
        public void ArgumentsAreChecked(string expected, params string[] args)
        {
            // Every case answers N to any confirmation. {db} and {dir} are replaced with this
            // test's folders.
            string output = Run("N", args.Select(a => a.Replace("{db}", Db).Replace("{dir}", _dir)).ToArray());
            Assert.Contains(expected, output);
            Assert.DoesNotContain("Backup created", output);
            // Only the cancelled case would have written x.jbkp, so this checks that answering N
            // stops before anything is written.
            Assert.False(File.Exists(Path.Combine(_dir, "x.jbkp")));
        }
    }
}
